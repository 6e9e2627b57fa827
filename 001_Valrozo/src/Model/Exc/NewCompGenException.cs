/*
 * Exception for failures while generating a new component. It carries only a message and derives
 * from StnException.
 */
namespace Valrozo.Model.Exc {
    using System.Windows.Forms;
    using System.Xml.Schema;

    using Valrozo.CYREZA.PropStore;
    using Valrozo.TypeLib;
    using Valrozo.TypeLib.XML;

    using StnException = Valrozo.Exc.StnException;

    public class NewCompGenException : Valrozo.Exc.StnException {
        public NewCompGenException(string aMessage)
            : base(aMessage) {
        }
    }
}
