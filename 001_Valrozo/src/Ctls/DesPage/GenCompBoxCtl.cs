/*
 * A container control for a design page's components. The constructor that takes a design window
 * switches on user painting with double buffering. The parameterless constructor keeps the default
 * control styles. Both constructors create the components container and call the empty L_Init.
 */
using System.Drawing.Text;

using System.ComponentModel;
using System.Windows.Forms;

namespace Valrozo.Ctls.DesPage
{
  /// <summary>
  /// 组件的容器控件
  /// </summary>
  public class GenCompBoxCtl : ContainerControl
  {
    #region Fields

    private System.ComponentModel.Container components = null;
    #endregion
    #region Construction/Destruction
    public GenCompBoxCtl( )
    {
      InitializeComponent();
      L_Init();
    }
    public GenCompBoxCtl( Ctls.TWin.Design aDesWin )
    {
      InitializeComponent();
      
      // Together these styles make the control paint itself only in WM_PAINT into an off-screen
      // buffer, which avoids flicker from separate background erases.
      this.SetStyle( ControlStyles.OptimizedDoubleBuffer, true );
      this.SetStyle( ControlStyles.UserPaint, true );
      this.SetStyle( ControlStyles.AllPaintingInWmPaint, true );

      L_Init();
    }
    #endregion
    #region Disposing
    protected override void Dispose( bool disposing)
    {
      // The components container is disposed only when disposing is true.
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #endregion
    #region new container code

    private void InitializeComponent()
    {
      // 
      // GenCompBoxCtl
      // 
      this.components = new System.ComponentModel.Container();
    }
    private void L_Init()
    {
    }
    #endregion
  }

}
