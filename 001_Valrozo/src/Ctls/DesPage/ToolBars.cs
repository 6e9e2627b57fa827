/*
 * Toolbar area at the top of the design window. For the active design page it supplies the toolbar
 * type that page requests, and it creates an EmptyToolBar as the empty tool. A left-to-right
 * gradient is painted behind the toolbars.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Valrozo.CYREZA.Theme;
using Valrozo.Ctls.TWin;
using Valrozo.Ctls.DesPage;
using Valrozo.Ctls.DesPage.NoneTools;

namespace Valrozo.Ctls.DesPage
{
    public class ToolBars : ToolCollection
    {

        #region constructors + init

        public ToolBars(Design aDesWin)
            : base(aDesWin)
        {
            InitializeComponent();

            L_Init();
        }
        #endregion // constructors + init

        #region designer stuff
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
        #endregion // designer stuff

        #region init

        private void L_Init()
        {
            // Docking to the top makes the area span the window's width above the remaining
            // content.
            this.Dock = DockStyle.Top;
        }
        #endregion // init

        #region pager tool overridings
        protected override Type GetGenToolType(GenDesPage aDesPage)
        {
            // The type comes from the page's getToolBarType and is null when there is no page.
            return (aDesPage != null) ? aDesPage.getToolBarType() : null;
        }

        protected override Control getEmptyTool()
        {
            // Each call creates a new EmptyToolBar bound to the same design window.
            return new EmptyToolBar(DesignWindow);
        }
        #endregion // pager tool overridings

        #region painting
        protected override void OnPaintBackground(PaintEventArgs pea)
        {
            base.OnPaintBackground(pea);

            using (LinearGradientBrush brushBack =
                new LinearGradientBrush(ClientRectangle,
                CXUITheme.Colors.ControlMinWin,
                CXUITheme.Colors.ControlLittleWin, 0f))
            {
                // These are the same gradient colors and direction EmptyToolBar uses, so an empty
                // bar matches this background.
                pea.Graphics.FillRectangle(brushBack, ClientRectangle);
            }
        }
        #endregion painting
    }
}
