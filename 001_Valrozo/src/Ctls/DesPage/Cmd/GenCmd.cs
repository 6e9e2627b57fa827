/*
 * Base for commands bound to one Design window, which subclasses reach through DesignWindow to act
 * on its active page.
 */
using Valrozo.Ctls.TWin;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Dialog.MessageBox;

namespace Valrozo.Ctls.DesPage.Cmd
{
	public class GenCmd : CXGenericCommand
    {
        public GenCmd(Design aDesWin)
        {
            desWin = aDesWin;
        }

        internal Design DesignWindow { get { return desWin; } }

        private Design desWin;
	}
}
