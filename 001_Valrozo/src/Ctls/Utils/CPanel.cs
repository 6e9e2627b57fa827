using System.Drawing;
using System.Windows.Forms;


namespace Valrozo.Ctls.Utils
{
    /// <summary>
    /// CPanel is a panel which does nothing in particular, it 
    /// only sets the double buffer and the user paint style
    /// explicitly.
    /// <para>
    /// Furthermore this panel suppress scrolling to controls
    /// while they have the input focus.
    /// </para>
    /// </summary>
    public class CPanel : Panel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public CPanel()
        {
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        }


        /// <summary>
        /// Override of the Panel's standard method for scrolling to a control.
        /// In this code base no scrolling to the selected control will take place.
        /// The current position will be returned.
        /// </summary>
        /// <param name="activeControl">A control to be used as the scroll base.</param>
        /// <returns>The current position.</returns>
        protected override Point ScrollToControl(Control activeControl)
        {
            return this.AutoScrollPosition;
        }
    }
}
