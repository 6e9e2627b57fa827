using static Valrozo.CYREZA.CXResMan;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls;
using Valrozo.Cmd;
using Valrozo.Main;
using Valrozo.Model;

namespace Valrozo.Cmd.ProjEdit
{
    /// <summary>
    /// Command to insert a new default component into a composite xml-element.
    /// </summary>
    public class NewCmpInComposite : ProjHndlCompCmd
    {
		/// <summary>
        /// Only constructor needed
		/// </summary>
        /// <param name="aProjHandler">The project handler maintained 
        /// application entity</param>
		public NewCmpInComposite(ProjHandler aProjHandler) : 
            base(aProjHandler) { L_Init(); }

        /// <summary>
        /// Generic and common initializer.
        /// </summary>
        private void L_Init()
        {
            Name = "cmdProjEditNewCmpIn";
            Text = RM.GetString("cmdProjEditNewCmpInTxt");
            AbbriviatedText = Text;
            ImageName = "imIcoNewCmpIn#it#";
            ToolbarGroupName = "cmdGrpMainProj";
            // F5 is set both as a menu Shortcut and as ShortcutKeys, since the two are read by
            // different Windows Forms menu models; they must be kept the same.
            Shortcut = System.Windows.Forms.Shortcut.F5;
            ShortcutKeys = System.Windows.Forms.Keys.F5;
            // Marks the command as performable itself, although it derives from a composite
            // command.
            CanDoPerform = true;
        }
        
        /// <summary>
        /// Performs the concrete, command specific commations to fullfill the
        /// commands purpose.
        /// </summary>
        public override void perform()
        {
            // Which composite receives the new component is decided by the project handler, not by
            // this command.
            ProjHandler.InsertNewDefaultCmpIn();
        }
    }
}
