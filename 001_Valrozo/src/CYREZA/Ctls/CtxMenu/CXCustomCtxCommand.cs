/*
 * Represents a context-menu command built from a text template, and runs it on the user's selected
 * text. GetNewCommand builds a command from a property dictionary, and Persist writes the same
 * keys back to a text list. Execute first builds the final string: it turns control whitespace
 * into spaces, collapses runs of spaces, URL-encodes with the code page, applies the space
 * replacement and puts the result into the template's "{0}". An http or https result opens in the
 * main form's browser when one exists; any other string goes to CXEnvironment.StartProcess.
 */
using System;
using Valrozo.CYREZA.Utils;
using System.Collections.Generic;
using System.Text;

namespace Valrozo.CYREZA.Ctls.CtxMenu
{
    /// <summary>
    /// Custom command that can be associated to a context menu entry
    /// </summary>
    public class CXCustomCtxCommand
    {
        /// <summary>
        /// Persist writes this marker line before the three key=value lines, so it starts each
        /// persisted command.
        /// </summary>
        internal const String CYREZA_CTXMNU_ID = "T";

        /// <summary>
        /// Used when the constructor gets a null replacement, so commands built through the
        /// constructor start with a non-null space replacement.
        /// </summary>
        private const string CYREZA_REPL_VAL = "+";
        /// <summary>
        /// These keys must match between Persist, which writes "key=value" lines, and
        /// GetNewCommand, which reads them back through CXGenCustCtxMenuEntry.GetPropValue.
        /// </summary>
        private const String CYREZA_PROPNAME_CMD = "txt";
        private const String CYREZA_PROPNAME_SPR = "spr";
        private const String CYREZA_PROPNAME_CPG = "cpg";

        private String m_commandText;
        private String m_spaceReplacement;
        /// <summary>
        /// A negative value turns off URL encoding in GetExecutionString. The constructor accepts
        /// it, but the CodePage setter ignores it.
        /// </summary>
        private int m_codePage;

        /// <summary>
        /// Standard constructor
        /// </summary>
        public CXCustomCtxCommand(String aCommand, String aSpaceReplacement, int aCodePage)
        {
            this.m_commandText = aCommand;
            if (aSpaceReplacement == null) this.m_spaceReplacement = CYREZA_REPL_VAL;
            else this.m_spaceReplacement = aSpaceReplacement;
            this.m_codePage = aCodePage;
        }


        /// <summary>
        /// Obtains a new command 
        /// </summary>
        /// <param name="aPropDict"></param>
        /// <returns></returns>
        internal static CXCustomCtxCommand GetNewCommand(Dictionary<String, String> aPropDict)
        {
            CXCustomCtxCommand xcmd = null;
            String cmd = CXGenCustCtxMenuEntry.GetPropValue(CYREZA_PROPNAME_CMD, aPropDict);
            String spr = CXGenCustCtxMenuEntry.GetPropValue(CYREZA_PROPNAME_SPR, aPropDict);
            String xcpg = CXGenCustCtxMenuEntry.GetPropValue(CYREZA_PROPNAME_CPG, aPropDict);
            // A missing or non-numeric code page is caught and ignored, leaving 0. Since 0 is not
            // negative, encoding stays on for such commands.
            int icpg = 0;
            try { icpg = Int32.Parse(xcpg); }
            catch (Exception e) { CXWAUtil.L_Ignore(e); }
            xcmd = new CXCustomCtxCommand(cmd, spr, icpg);

            return xcmd;
        }

        /// <summary>
        /// Checks equality
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            bool retVal = false;
            CXCustomCtxCommand cmd = obj as CXCustomCtxCommand;
            if (cmd != null)
            {
                // Compares all three fields, and GetHashCode combines the same fields, so equal
                // commands give equal hash codes.
                retVal = this.m_commandText == cmd.m_commandText &&
                    this.m_spaceReplacement == cmd.m_spaceReplacement && this.m_codePage == cmd.m_codePage;
            }
            return retVal;
        }

        /// <summary>
        /// See MSDN
        /// </summary>
        public override int GetHashCode()
        {
            // XORs in the hash of each non-null string and skips null ones, so a null field adds
            // nothing instead of throwing.
            int iRet = this.m_codePage.GetHashCode();
            if (this.m_commandText == null)
            {
                if (this.m_spaceReplacement != null) iRet ^= this.m_spaceReplacement.GetHashCode();
            }
            else
            {
                if (this.m_spaceReplacement == null) iRet ^= this.m_commandText.GetHashCode();
                else iRet = iRet ^ this.m_commandText.GetHashCode() ^ this.m_spaceReplacement.GetHashCode();
            }
            return iRet;
        }

        /// <summary>
        /// Getter and setter for command text.
        /// </summary>
        public String CommandText
        {
            get { return m_commandText; }
            set
            {
                if (value != this.m_commandText)
                {
                    this.m_commandText = value;
                }
            }
        }

        /// <summary>
        /// Getter and setter for space replacement.
        /// </summary>
        public String SpaceReplacement
        {
            get { return m_spaceReplacement; }
            set
            {
                if (value != m_spaceReplacement)
                {
                    m_spaceReplacement = value;
                }
            }
        }

        /// <summary>
        /// Getter and setter for character page.
        /// </summary>
        public int CodePage
        {
            get { return m_codePage; }
            set
            {
                // A negative value is ignored here, so this setter can never turn encoding off.
                if (value >= 0 && value != m_codePage)
                {
                    m_codePage = value;
                }
            }
        }

        /// <summary>
        /// Executes the command using the selected text. 
        /// </summary>
        /// <param name="aParamValue"></param>
        public void Execute(String aParamValue)
        {
            String execString = this.GetExecutionString(aParamValue);
            bool exec = true;
            try
            {
                // The Uri constructor throws for strings that are not absolute URIs. The empty
                // catch then leaves exec true, and the string is started as a process instead.
                Uri link = new Uri(execString);
                if (link != null &&
                    (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps))
                {
                    Main.MainForm auxFrm = CXWinApplication.CurrentApplication.StartWindow as Main.MainForm;
                    if (auxFrm != null && auxFrm.TWBrowser != null)
                    {
                        auxFrm.TWBrowser.ShowLink(link.AbsoluteUri);
                        // Clearing the flag stops the link from also being started as a process
                        // after the browser has shown it.
                        exec = false;
                    }
                }
            }
            catch { }
            if (exec) CXEnvironment.StartProcess(execString, false, false, false, null);
        }

        /// <summary>
        /// Obtains the execution command after applying all the processing over the selection
        /// </summary>
        /// <param name="aValue"></param>
        /// <returns></returns>        
        private String GetExecutionString(String aValue)
        {
            String retVal = null;
            if (!String.IsNullOrEmpty(m_commandText) && !String.IsNullOrEmpty(aValue))
            {
                // The order matters: whitespace is normalised and compressed before encoding,
                // because the encoded form would no longer contain plain spaces to collapse.
                retVal = this.RemoveSpecialChars(aValue);
                retVal = this.CompressSpace(retVal);
                CXUrlEncoder encoder = null;
                if (m_codePage >= 0)
                {
                    encoder = new CXUrlEncoder(m_codePage);
                    retVal = encoder.GetEncodedString(retVal);
                }

                if (!String.IsNullOrEmpty(m_spaceReplacement))
                {
                    if (encoder != null)
                    {
                        // The encoder's form of a space is turned back into a literal space so
                        // that the next Replace can swap every space for the configured
                        // replacement.
                        String sspc = encoder.GetEncodedString(" ");
                        retVal = retVal.Replace(sspc, " ");
                    }
                    // Example: selection "hello \t world\n" becomes "hello world" after cleanup.
                    // With replacement "+", and letters left unchanged by the encoder, it becomes
                    // "hello+world", and template "search {0}" gives "search hello+world".
                    retVal = retVal.Replace(" ", m_spaceReplacement);
                }
            }
            // When the selection is null or empty, retVal is still null here, and String.Replace
            // with a null new value removes every "{0}" from the template.
            retVal = m_commandText.Replace("{0}", retVal);            
            return retVal;
        }

        /// <summary>
        /// removes the special characters from the text
        /// </summary>
        /// <param name="aValue"></param>
        /// <returns></returns>
        private String RemoveSpecialChars(String aValue)
        {
            String retVal = aValue.Replace('\n', ' ');
            retVal = retVal.Replace('\t', ' ');
            retVal = retVal.Replace('\r', ' ');
            // 0x0b and 0x0c are the vertical-tab and form-feed characters, which are turned into
            // spaces like the others.
            retVal = retVal.Replace((Char)0x0b, ' ');
            retVal = retVal.Replace((Char)0x0c, ' ');
            return retVal;
        }

        /// <summary>
        /// Compresses the space sequences 
        /// </summary>
        /// <param name="aValue"></param>
        /// <returns></returns>
        private String CompressSpace(String aValue)
        {
            StringBuilder sb = new StringBuilder();
            // add is true only right after a non-space character, so a space is kept only when it
            // follows text. This drops leading spaces and keeps at most one space per run.
            bool add = false;
            for (int i = 0; i < aValue.Length; i++)
            {
                if (aValue[i] == ' ')
                {
                    if (add)
                    {
                        sb.Append(' ');
                        add = false;
                    }
                }
                else
                {
                    sb.Append(aValue[i]);
                    add = true;
                }
            }
            String retVal = sb.ToString();
            // At most one trailing space can remain, so removing a single character is enough.
            // Example: " a  b " gives "a b ", then "a b".
            if (retVal.EndsWith(" ")) retVal = retVal.Remove(retVal.Length - 1);
            return retVal;
        }

        /// <summary>
        /// Clones the command
        /// </summary>
        /// <returns></returns>
        internal CXCustomCtxCommand Clone()
        {
            // A new instance with the same three values. The constructor only changes a null
            // replacement, so the clone compares Equal to the source.
            return new CXCustomCtxCommand(m_commandText, m_spaceReplacement, m_codePage);
        }

        /// <summary>
        /// Persists the command
        /// </summary>
        /// <param name="aTxtList"></param>
        internal void Persist(List<String> aTxtList)
        {
            aTxtList.Add(CYREZA_CTXMNU_ID);
            aTxtList.Add(CYREZA_PROPNAME_CMD + "=" + m_commandText);
            aTxtList.Add(CYREZA_PROPNAME_SPR + "=" + m_spaceReplacement);
            // The code page is written as a decimal number, which Int32.Parse in GetNewCommand
            // reads back.
            aTxtList.Add(CYREZA_PROPNAME_CPG + "=" + m_codePage.ToString());
        }
    }
}
