/*
 * Builds a toolbar split button whose drop-down is a color table, and draws a bar of the chosen
 * color under the button image. The base constructor builds the button and gets the drop-down and
 * the tooltip format from the virtual GetNewColorTableWin and GetToolTipTxtFmt. FontColorChoiceCmd
 * supplies both and applies the picked color to the text selection of the active page. Clicking a
 * table item runs perform, updates the tooltip and invalidates the button, so the paint handler
 * redraws the color bar.
 */
using System.Drawing;
using System.Windows.Forms;

using Valrozo.Ctls.DesPage.Cmd;
using Valrozo.Ctls.TWin;
using Valrozo.CYREZA.Ctls.ColorEditor;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.CYREZA.Theme;

namespace Valrozo.Ctls.DesPage.Edit.Text.Cmd
{
    public class ColorChoiceCmd : ExpandedDesWinCmd
    {
        /// <summary>
        /// Composite format that receives the table's tooltip text after each pick; the base
        /// default "{0}" shows that text unchanged.
        /// </summary>
        private string m_toolTipTxtFmt;

        public ColorChoiceCmd(Design aDesWin): base(aDesWin)
        {
            // L_Init calls virtual methods, so overrides in derived classes run here, before the
            // derived constructor body, and must not depend on derived instance fields.
            L_Init();
        }

        public override void L_Dispose()
        {
            if (!L_IsDisposed)
            {
                ToolStripSplitButton tsib = this.ToolStripItem as ToolStripSplitButton;
                if (tsib != null)
                {
                    // The handler is detached while the drop-down is still reachable through the
                    // button, before that reference is cleared below.
                    tsib.DropDown.ItemClicked -= OnItemClicked_DropDownWin;
                    ToolStripDropDown tsdd = tsib.DropDown;
                    tsib.DropDown = null; // avoids the unwanted deletion of the drop down win with the button, requires the manual deletion here, since it is separated.
                    tsdd.Dispose();
                }
                base.L_Dispose();
            }
        }

        private void L_Init()
        {
            m_toolTipTxtFmt = GetToolTipTxtFmt();
            InitToolStripItem();
        }

        private void InitToolStripItem()
        {
            ToolStripSplitButton tsb = new ToolStripSplitButton("tsiColor");
            //////////////////////////////////////////////////
            tsb.DropDown = GetNewColorTableWin();
            tsb.DropDown.ItemClicked += OnItemClicked_DropDownWin;
            tsb.Paint += OnPaint_toolStripItem;
            //////////////////////////////////////////////////
            SetToolStripItem(tsb);
        }

        protected virtual string GetToolTipTxtFmt() { return "{0}"; }

        protected virtual CXColorTableWin GetNewColorTableWin()
        {
            return null;
        }

        public override void perform()
        {
            base.perform();
        }

        /// <summary>
        /// Returns null when the item is not a split button or its drop-down is not a color table,
        /// so callers check before use.
        /// </summary>
        protected CXColorTableWin ColorTableWin
        {
            get
            {
                CXColorTableWin rc = null;
                ToolStripSplitButton tsb = this.ToolStripItem as ToolStripSplitButton;
                if (tsb != null)
                {
                    rc = tsb.DropDown as CXColorTableWin;
                }

                return rc;
            }
        }

        private void OnItemClicked_DropDownWin(object sender, ToolStripItemClickedEventArgs e)
        {
            perform();

            ToolStripSplitButton tsb = this.ToolStripItem as ToolStripSplitButton;
            if (tsb != null)
            {
                CXColorTableWin ctw = tsb.DropDown as CXColorTableWin;
                if (ctw != null)
                {
                    // With the base format "{0}", the button tooltip becomes exactly the table's
                    // current ToolTipText.
                    tsb.ToolTipText = string.Format(m_toolTipTxtFmt, ctw.ToolTipText);
                    tsb.Invalidate();
                }
            }
        }

        private void OnPaint_toolStripItem(object sender, PaintEventArgs e)
        {
            CXColorTableWin ctw = ColorTableWin;
            if (ctw != null)
            {
                Color col = ctw.CurrentColor;
                // An empty current color falls back to the table's standard color for the bar.
                if (col.IsEmpty)
                {
                    col = ctw.StandardColor;
                }

                ToolStripSplitButton tsb = sender as ToolStripSplitButton;
                if (! tsb.Enabled)
                {
                    col = CXUITheme.Colors.ControlDark.Value;
                }
                if (tsb.Image != null)
                {
                    // The bar is three quarters of the image width and a quarter of its height. It
                    // is centered horizontally and starts a quarter image height below the
                    // button's vertical middle; for a 16x16 image on a 22x22 button, imw = 12, imh
                    // = 4, Xpos = 5 and Ypos = 15.
                    int imw = tsb.Image.Width;
                    imw = imw - imw / 4;
                    int imh = (int)System.Math.Ceiling((double)tsb.Image.Height / 4);
                    int Xpos = (int)System.Math.Ceiling((double)((tsb.ButtonBounds.Width - imw) / 2));
                    int Ypos = (int)System.Math.Ceiling((double)(tsb.ButtonBounds.Height) / 2) + imh;
                    Brush br = new SolidBrush(col);
                    try
                    {
                        e.Graphics.FillRectangle(br, new Rectangle(Xpos, Ypos, imw, imh));
                    }
                    finally
                    {
                        if (br != null) br.Dispose();
                    }
                }
            }
        }
    }

    public class FontColorChoiceCmd : ColorChoiceCmd
    {
        public FontColorChoiceCmd(Design aDesWin) : base(aDesWin)
        {
            L_Init();
        }

        public override void L_Dispose()
        {
            if (!L_IsDisposed)
            {
                base.L_Dispose();
            }
        }

        private void L_Init()
        {
            this.Name = "cmdDPTxtFmtFontCol";
            this.Text = RM.GetString("cmdDPTxtFontColor");
            this.ImageName = "imIcoTxtFmtFontColor#it#";
        }

        /// <summary>
        /// Used in OnItemClicked_DropDownWin as the format, with the color table's tooltip text as
        /// its argument.
        /// </summary>
        protected override string GetToolTipTxtFmt() { return RM.GetString("cmdDPTxtFontColorTTTxt"); }

        protected override CXColorTableWin GetNewColorTableWin()
        {
            string txt = RM.GetString("cmdDPTxtFontColorDef");
            string tt = RM.GetString("cmdDPTxtFontColorDefTTTxt");
            CXColorTableWin ctw = new CXColorTableWin(txt, tt);
            // The table starts with the theme's window text color, so its default matches ordinary
            // text.
            ctw.SetCyrezaColor(CXUITheme.Colors.WindowText.Value);

            return ctw;
        }

        /// <summary>
        /// Replaces the base behavior without calling base.perform. The color reaches the selection
        /// only when the active design page is a SimpleTextEditPage, and it is passed as read,
        /// without the StandardColor fallback used for painting.
        /// </summary>
        public override void perform()
        {
            CXColorTableWin ctw = ColorTableWin;
            if (ctw != null)
            {
                Color col = ctw.CurrentColor;

                SimpleTextEditPage page = DesignWindow.ActiveDesPage as SimpleTextEditPage;
                if (page != null)
                {
                    page.SetSelectionColor(col);
                }
            }
        }
    }
}
