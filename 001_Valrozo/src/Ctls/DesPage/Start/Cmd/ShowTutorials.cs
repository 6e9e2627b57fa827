using Valrozo.CYREZA.Cmd;
using static Valrozo.CYREZA.CXResMan;

namespace Valrozo.Ctls.DesPage.Start.Cmd
{
    /// <summary>
    /// Command for calling the documentation tutorials.
    /// </summary>
    public class ShowTutorials : CXGenericCommand
    {
        /// <summary>
        /// Only default constructor needed
        /// </summary>
        public ShowTutorials() { L_Init(); }

        /// <summary>
        /// Generic and common initializer.
        /// </summary>
        private void L_Init()
        {
            // The name doubles as the resource key for the display text, so renaming it also
            // changes which string is looked up.
            Name = "cmdDPIntroTut";
            Text = RM.GetString(Name);
            ImageName = "imIcoTutorials#it#";
        }

        /// <summary>
        /// Performs the concrete, command specific commations to fullfill the
        /// commands purpose.
        /// </summary>
        public override void perform() { }
    }
}
