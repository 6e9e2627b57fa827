/*
 * Extends the command cell renderer for project rows with a 20-pixel info button at the right
 * edge. Mouse movement over that strip stores it as the selection rectangle. That rectangle picks
 * the highlighted icon in OnPaint and turns a click into opening the project info dialog. Alt plus
 * key value 40 opens the same dialog. Closing the dialog with deletion requested removes the row's
 * project entry from the table model.
 */
using System;
using System.Drawing.Text;
using System.Drawing;
using System.Windows.Forms;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;

namespace Valrozo.Ctls.DesPage.Start {
    public class OpenProjCmdRenderer : CXCmdRenderer {
        /// <summary>
        /// This is empty unless the pointer is over the info strip. OnPaint and OnClick both read
        /// it.
        /// </summary>
        private Rectangle m_selRect;
        public OpenProjCmdRenderer(Type aReferredType)
            : base(aReferredType) {
            L_Init();
            }
        private void L_Init() {
        }

        public override object Clone() {
            OpenProjCmdRenderer ret = new OpenProjCmdRenderer(ReferredType);
            CloneContent(ret);
            return ret;
        }

        /// <summary>
        /// Adds the 20-pixel info strip to the base width and ensures a height of at least one
        /// 16-pixel icon plus two vertical gaps, which is 18.
        /// </summary>
        public override Size L_PreferredSize {
            get {
                Size preferred = base.L_PreferredSize;
                int width = 20;
                preferred.Width += width;
                int heightBy16Icon = 16 + (CXCmdRenderer.L_ICON_VSPACING * 2);
                preferred.Height = Math.Max(preferred.Height, heightBy16Icon);
                return preferred;
            }
        }
        /// <summary>
        /// Reports the command renderer's size without the info strip and without the height clamp
        /// applied here.
        /// </summary>
        public override Size L_PreferredTextSize {
            get {
                return base.L_PreferredSize;
            }
        }
        /// <summary>
        /// For the hot cell the content area is narrowed by the info strip, so the base text and
        /// icon are not painted under the info button.
        /// </summary>
        protected override Rectangle GetClientRectangle() {
            Rectangle ret = base.GetClientRectangle();
            if (IsHotCell) ret.Width = ret.Width - GetInfoRect(ClientRectangle).Width;
            return ret;
        }
        /// <summary>
        /// Fires only when Alt is pressed alone, without Shift or Control. The return value tells
        /// the caller whether the key was consumed.
        /// </summary>
        public override bool HandleCellKeyDown(int aKeyValue, bool shiftPressed, bool controlPressed, bool altPressed) {
            bool ret = false;
            if (!shiftPressed && !controlPressed && altPressed) {
                if (aKeyValue == 40) {
                    ShowProjectInfo();
                    ret = true;
                }
            }
            return ret;
        }
        protected override void OnPaint(PaintEventArgs pe) {
            base.OnPaint(pe);
            Graphics grfx = pe.Graphics;
            Rectangle infoRect = GetInfoRect(ClientRectangle);

            Image im = null;
            CXIconStyle curToolStripStyle = CXUITheme.ToolStrips.GetToolStripIconStyle(CXToolStripWinType.Main);
            // Classic16 always uses the classic icon. Other styles use the weak icon unless the
            // pointer is over the strip.
            if (curToolStripStyle == CXIconStyle.Classic16) {
                im = CXResMan.RM.GetCachedImage("imIcoGenInfoClassic16");
            } else {
                if (m_selRect.IsEmpty) {
                    im = CXResMan.RM.GetCachedImage("imIcoGenInfoWeakXP16");
                } else {
                    im = CXResMan.RM.GetCachedImage("imIcoGenInfoXP16");
                }
            }
            // Centres the icon in the strip, with one extra pixel to the right. Only the
            // horizontal position is offset by the strip's left edge.
            int imgX = (int)Math.Round(((float)(infoRect.Width)) / 2 - ((float)im.Width) / 2) + 1;
            int imgY = (int)Math.Round(((float)(infoRect.Height)) / 2 - ((float)im.Height) / 2);
            CXImageUtil.DrawUnscaledImage(grfx, im, imgX + infoRect.Left, imgY);
        }
        protected override void OnClick(EventArgs e) {
            // A click while the pointer is over the info strip opens the dialog and skips the
            // normal click handling.
            if (m_selRect.IsEmpty) base.OnClick(e); else ShowProjectInfo();
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs mea) {
            base.OnMouseMove(mea);
            Rectangle infoRect = GetInfoRect(ClientRectangle);
            // The cursor becomes a hand over the info strip, which signals that a click there
            // opens the dialog.
            if (infoRect.Contains(mea.X, mea.Y)) {
                SetSelRect(infoRect);
                this.Cursor = Cursors.Hand;
            } else {
                SetSelRect(Rectangle.Empty);
                this.Cursor = Cursors.Default;
            }
        }
        private void ShowProjectInfo() {
            OpenProjInfoDlg nloginDlg = new OpenProjInfoDlg();
            // Passes the cell text together with the current row's values from model columns 1 and
            // 2. Both are cast to string, so a non-string value in those columns throws
            // InvalidCastException.
            nloginDlg.SetValues(this.Text, (string)TableView.TableModel.l_getValue(CurrRow, 1), (string)TableView.TableModel.l_getValue(CurrRow, 2));

            nloginDlg.ShowDialog(CXWinApplication.CurrentApplication.StartWindow);
            // Deletion happens only when the dialog reports it and the table model is a
            // ProjectsTableModel. The dialog is shown modally, owned by the application's start
            // window.
            if (nloginDlg.ProjectEntryDeletion) {
                ProjectsTableModel projTabModel = TableView.TableModel as ProjectsTableModel;
                if (projTabModel != null) {
                    projTabModel.DeleteProjectEntry(CurrRow);
                }
            }
            nloginDlg.Dispose();
        }
        private void SetSelRect(Rectangle aRect) {
            // Repainting only when the rectangle actually changes avoids a Refresh on every mouse
            // move.
            if (!m_selRect.Equals(aRect)) {
                m_selRect = aRect;
                Refresh();
            }
        }
        /// <summary>
        /// Builds a 20-pixel-wide strip one pixel in from the right edge, one pixel shorter than
        /// the bounds. For example, bounds of 200x24 at Y 0 give (179, 0, 20, 23).
        /// </summary>
        private Rectangle GetInfoRect(Rectangle aTotalBoundsRect) {
            Rectangle ret = new Rectangle(aTotalBoundsRect.Location, aTotalBoundsRect.Size);
            ret.Width = 20;
            ret.Height -= 1;
            ret.Location = new Point(aTotalBoundsRect.Width - ret.Width - 1, aTotalBoundsRect.Y);
            return ret;
        }
    }
}
