/*
 * Flips the toolbar visibility of the object given at construction each time perform runs, then
 * copies the new visibility into the command's Checked flag.
 */
namespace Valrozo.Ctls.TWin
{
    //==========================================================
    /** Toggle toolbar visible
     */
    public class CmdToggleTBVisible : Valrozo.CYREZA.Cmd.CXGenericCommand
    {
        private I_HideableToolBar winTBHideable;

        public CmdToggleTBVisible(I_HideableToolBar aWinTBHideable)
        {
            winTBHideable = aWinTBHideable;
            L_Init();
        }

        private void L_Init()
        {
            Name = "cmdTBVisible";
        }
        //----------------------------------------------------------
        public override void perform()
        {
            winTBHideable.ToolBarVisible = ! winTBHideable.ToolBarVisible;
            // Read back after the toggle, so Checked shows the state actually in effect.
            Checked = winTBHideable.ToolBarVisible;
        }
    }
}
