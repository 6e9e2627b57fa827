/*
 * Draws a cell's text with a CXSimpleToolBox on the right. As a display renderer, the tool box is
 * a real child control kept at the right edge, and its MouseLeave is passed on to the renderer.
 * Otherwise it is not added as a child, and its background is painted with the cell. In both modes
 * the tool box is painted into the content area, and the text area is narrowed by its preferred
 * width. The renderer subscribes to the theme singleton's color and icon-style events, so
 * L_Dispose must be called to remove those handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA.Ctls.Tools.ToolBox;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Theme;

namespace Valrozo.CYREZA.Ctls.Table.UI.Renderer
{
  public class CXTextRendererWithToolBox : CXDefaultCellRenderer
  {
    private bool m_isDisplayRenderer;

    private CXSimpleToolBox m_toolBox;


    /// <summary>
    /// Double-click is turned off before L_Init, so clicks on the cell are not reported as
    /// double-clicks.
    /// </summary>
    public CXTextRendererWithToolBox(Type aReferredType, bool isDisplayRenderer)
      : base(aReferredType)
    {      
      SetStyle(ControlStyles.StandardDoubleClick, false);
      m_isDisplayRenderer = isDisplayRenderer;

      L_Init();
    }

    public override void L_Dispose()
    {
      // The guard makes a second call do nothing. Without it, a second call would use the tool box
      // reference that the first call set to null.
      if (!L_IsDisposed)
      {        
        CXUITheme.SInst.ColorsChangedEvent -= OnUIThemeChanged;
        CXUITheme.SInst.IconStyleChangedEvent -= OnUIThemeChanged;

        if (m_isDisplayRenderer)
        {
          m_toolBox.MouseLeave -= OnMouseLeave_toolBox;
        }        

        m_toolBox.L_Dispose();
        m_toolBox = null;

        base.L_Dispose();
      }
    }

    #region Initialization
    private void L_Init()
    {      
      VerticAlign = StringAlignment.Near;
      StnTextFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;      

      m_toolBox = new CXSimpleToolBox();
      if (m_isDisplayRenderer)
      {
        Controls.Add(m_toolBox);
        // Pins the tool box to the right edge, inset 2 px at the top and 4 px in total height. For
        // example, a 100x24 cell puts a 20 px wide box at (80,2) with height 20. OnResize repeats
        // this layout.
        m_toolBox.Location = new System.Drawing.Point(Width - m_toolBox.Width, 2);
        m_toolBox.Height = Height - 4;

        m_toolBox.MouseLeave += OnMouseLeave_toolBox;
      }

      CXUITheme.SInst.ColorsChangedEvent += OnUIThemeChanged;
      CXUITheme.SInst.IconStyleChangedEvent += OnUIThemeChanged;
    }


    /// <summary>
    /// A display renderer repaints itself and its child tool box. Otherwise the owning table view
    /// is repainted, since the tool box is drawn into its cells.
    /// </summary>
    protected virtual void InitButtonImages()
    {
      if (m_isDisplayRenderer)
      {
        Invalidate(true);
      }
      else if (TableView != null)
      {
        TableView.Invalidate();
      }
    }
    #endregion

    #region Gets/Sets/Useful internals
    /// <summary>
    /// The copy builds its own tool box and theme subscriptions through the constructor, so it
    /// needs its own L_Dispose.
    /// </summary>
    public override object Clone()
    {
      CXTextRendererWithToolBox vCpy = new CXTextRendererWithToolBox(ReferredType, m_isDisplayRenderer);
      CloneContent(vCpy);
      return vCpy;
    }

    protected override void CloneContent(CXGenCellRenderer aGenCellRend)
    {
      base.CloneContent(aGenCellRend);

      CXTextRendererWithToolBox vCpy = (CXTextRendererWithToolBox)aGenCellRend;

     
    }


    public CXSimpleToolBox ToolBox
    {
      get { return m_toolBox; }
    }

    public bool IsDisplayRenderer
    {
      get
      {
        return m_isDisplayRenderer;
      }
    }
    #endregion


    #region Overrides
    public override Size L_PreferredSize
    {
      get
      {        
        // Width adds the tool box's width, and height takes the larger of the two. For example,
        // text 80x18 and tool box 22x20 give 102x20.
        Size vSize = base.L_PreferredSize;
        if (m_toolBox != null)
        {
          Size vToolBoxSize = m_toolBox.L_PreferredSize;
          vSize.Width += vToolBoxSize.Width;
          if (vToolBoxSize.Height > vSize.Height)
          {
            vSize.Height = vToolBoxSize.Height;
          }
        }
        return vSize;
      }
    }

    /// <summary>
    /// Keeps the text from running under the tool box by taking its preferred width off the right
    /// side.
    /// </summary>
    protected override Rectangle GetClientRectangle()
    {
      Rectangle vRect = base.GetClientRectangle();
      vRect.Width = vRect.Width - m_toolBox.L_PreferredSize.Width;
      return vRect;
    }

    

    public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell)
    {
      base.L_Prepare(aTableView, aRowIndex, aColumnIndex, isHotCell);
    }

    protected override void L_PaintContent(Graphics aGrfx, Rectangle aRect)
    {
      base.L_PaintContent(aGrfx, aRect);
      m_toolBox.L_Paint(aGrfx, aRect);
    }

    /// <summary>
    /// Overriden to change backcolor to parent control behaviour
    /// </summary>
    /// <param name="pea"></param>
    protected override void OnPaintBackground(PaintEventArgs pea)
    {
      base.OnPaintBackground(pea);
      if (!m_isDisplayRenderer)
      {
        m_toolBox.PaintBackground(pea);
      }
    }
    #endregion



    #region Event Handler
    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      m_toolBox.Location = new System.Drawing.Point(Width - m_toolBox.Width, 2);
      m_toolBox.Height = Height - 4;
    }

    /// <summary>
    /// Passes the child's MouseLeave on to the renderer's own MouseLeave, so leaving the cell
    /// through the tool box is still reported.
    /// </summary>
    private void OnMouseLeave_toolBox(object sender, EventArgs e)
    {
      OnMouseLeave(e);
    }

    private void OnUIThemeChanged(object sender, EventArgs e)
    {
      InitButtonImages();
    }
    #endregion
  }
}
