using Valrozo.Cmd;
using Valrozo.Dialog;
using Valrozo.Main;
using static Valrozo.CYREZA.CXResMan;

namespace Valrozo.Ctls.DesPage.Start.Cmd
{
    /// <summary>
    /// Command for showing the examples.
    /// </summary>
    public class ShowExamples : ProjHndlCmd
    {
        /// <summary>
        /// Only default constructor needed
        /// </summary>
        /// <param name="projHndl">The project handler maintained application 
        /// entity</param>
        public ShowExamples(ProjHandler projHndl) : base(projHndl) { L_Init(); }

        /// <summary>
        /// Generic and common initializer.
        /// </summary>
        private void L_Init()
        {
            // The name doubles as the resource key for the display text, so it must match an entry
            // in the resource set.
            Name = "cmdDPIntroExmp";
            Text = RM.GetString(Name);
            ImageName = "imIcoExamples#it#";
        }

        /// <summary>
        /// Performs the concrete, command specific commations to fullfill the
        /// commands purpose.
        /// </summary>
        public override void perform()
        {
            // Starts a new project seeded from the examples directory, so it goes through the
            // project handler rather than opening a dialog itself.
            ProjHandler.NewProject(NewProject.STN_EXMPL_DIR);
        }
    }
}
