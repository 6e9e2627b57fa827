/*
 * Component box shown when there is nothing to list. It paints a localized message, loaded once in
 * L_Init, across its client area with the theme's control text brush.
 */
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA;

namespace Valrozo.Ctls.DesPage.NoneTools
{
    public class EmptyCompBoxCtl : GenCompBoxCtl
    {
        #region instance vars
        private string noCompsMsg;
        #endregion // instance vars

        #region constructors + init
        public EmptyCompBoxCtl()
        {
            InitializeComponent();

            // Double buffering combined with user painting and painting everything in WM_PAINT
            // lets OnPaint redraw the whole message without a separate background erase.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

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
        #endregion

        #region basic init
        private void L_Init()
        {
            noCompsMsg = CXResMan.RM.GetString("msgCmpBNoComps");
        }
        #endregion // basic init

        #region painting
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint (pe);

            StringFormat strFormat = new StringFormat();

            // DrawString with a layout rectangle wraps the message inside ClientRectangle, and the
            // default StringFormat starts it at the top left. The format is disposed right after
            // drawing.
            pe.Graphics.DrawString(noCompsMsg, Font, CXUITheme.Brushes.ControlText,
                ClientRectangle, strFormat);

            strFormat.Dispose();
        }
        #endregion // painting
    }
}
