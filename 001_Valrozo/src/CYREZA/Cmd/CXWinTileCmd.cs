using Valrozo.CYREZA.Ctls.TWin;

namespace Valrozo.CYREZA.Cmd
{
    /// <summary>
    /// The command of a tile window in the view commands of its multi-tile window: performing it
    /// shows the window. Text and image follow the window.
    /// </summary>
    public class CXWinTileCmd : CXGenericCommand
    {
        public CXWinTileCmd(ICXTileWin aTileWin)
        {
            m_tileWin = aTileWin;

            L_Init();
        }

        private void L_Init()
        {
            this.Name = m_tileWin.Name;
            this.Text = m_tileWin.Text;
            this.ImageName = m_tileWin.ImageName;
            this.ShortcutKeys = m_tileWin.ShortcutKeys;
        }

        public override void L_Dispose()
        {
            if (!L_IsDisposed)
            {
                m_tileWin = null;
                base.L_Dispose();
            }
        }

        /// <summary>
        /// Shows the tile window (its multi-tile window and tab page with it) and gives it the focus.
        /// </summary>
        public override void perform()
        {
            m_tileWin.Visible = true;
            m_tileWin.setInnerFocus();
        }

        private ICXTileWin m_tileWin;
    }
}
