using System.Windows.Forms;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls;
using Valrozo.Main;
using Valrozo.Model;

namespace Valrozo.Cmd.Schema
{
    /// <summary>
    /// Command to Verify xml-schema.
    /// </summary>
    public class VerifySchemaCmd : ProjHndlCmd
    {
		/// <summary>
        /// Only constructor needed
		/// </summary>
        /// <param name="projHndl">The project handler maintained application 
        /// entity</param>
		public VerifySchemaCmd(ProjHandler projHndl) : base(projHndl)
        { L_Init(); }

        /// <summary>
        /// Generic and common initializer.
        /// </summary>
        private void L_Init()
        {
            Name = "cmdVerifySchema";
            Text = RM.GetString("cmdProjVerSchemaTxt");
            AbbriviatedText = Text;
            ImageName = "imIcoSchemaVerify#it#";
            // The toolbar visibility is fixed by the program rather than by the user, and it
            // follows the enabled state.
            VisibleOnTBChangeable = false;
            ChaTBVisibilityOnEnabled = true;
        }
        
        /// <summary>
        /// Performs the concrete, command specific commations to fullfill the
        /// commands purpose.
        /// </summary>
        public override void perform()
        {
            ProjHandler.VerifySchema();
        }
    }
}
