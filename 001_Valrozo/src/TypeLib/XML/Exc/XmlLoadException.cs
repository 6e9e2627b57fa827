using System;
using System.Text;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.Exc;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;

namespace Valrozo.TypeLib.XML.Exc {
    /// <summary>
    /// Exception that covers loading problems for a component metadata XML file
    /// </summary>
    public class XmlLoadException : StnException {

        /// <summary>
        /// An error count of -1 marks an exception raised without a parse result, so HintText then
        /// reports -1.
        /// </summary>
        public XmlLoadException (string aMessage) : base (aMessage) {
            m_errCnt = -1;
        }

        public XmlLoadException (string aMessage, string anExplText, ICXHelpTopic aHelpTopic, int anErrorCount) 
        : base (aMessage, anExplText, aHelpTopic) {
            m_errCnt = anErrorCount;
        }

        /// <summary>
        /// Returns the number of errors resulting from parsing the component XMl file
        /// </summary>
        public int ErrorCount {
            get {
                return m_errCnt;
            }
        }

        /// <summary>
        /// Hint text with the number of errors resulting from parsing the component file (if set),
        /// plus the explanation text (if set)
        /// </summary>
        public string HintText {
            // The count line is always written, even when no count was set, followed by a blank
            // line and the explanation.
            get {
                StringBuilder hintText = new StringBuilder ();
                hintText.Append (CXResMan.RM.GetString ("msgXmLoadErrCnt"));
                hintText.Append (' ');
                hintText.Append (ErrorCount.ToString ());
                hintText.Append ("\n\n");
                hintText.Append (Explanation);
                return hintText.ToString ();
            }
        }

        /// <summary>
        /// Shows information about the exception
        /// </summary>
        public void ShowErrorMessage () {
            // The message is the caption text, the hint text carries the count and explanation,
            // and the help topic is passed on to the box.
            CXMessageBox.ShowMessage (CXIconType.None, Message, HintText, CXMessageType.Close, HelpTopic);
        }

        private int m_errCnt;

    }
}
