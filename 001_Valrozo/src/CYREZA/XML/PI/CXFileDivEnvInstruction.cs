/*
 * Defines an empty processing instruction whose optional base-path, file-ext and doc-type
 * attributes are copied into the execution environment as properties. Both validation and
 * execution write these properties, so the settings are present in either pass. The attribute
 * checks reject a base path that the DirectoryInfo constructor refuses and an extension that
 * CXIOUtils rejects, reporting the attribute, its value and an explanation. An absent attribute
 * leaves any earlier value of its property untouched.
 */
using System;
using System.Xml;
using System.IO.Compression;
using System.IO;

using Valrozo.CYREZA.XML;
using Valrozo.CYREZA.IO;

namespace Valrozo.CYREZA.XML.PI
{
    /// <summary>
    /// This instruction sets the file environment in the execution context.
    /// </summary>
	public class CXFileDivEnvInstruction : CXGenInstruction
	{

		#region Declarations
		// --- STN instruction definition
		public const string STN_INSTR_TYPENAME = "document-env";

        /// <summary>
        /// Keys under which the attribute values are stored in the execution environment. Being
        /// internal, they can be read by other code in the same assembly.
        /// </summary>
        internal const string STN_DIVBASEPATH_PROPNAME = "DocDivBasePath";
        internal const string STN_DIVFILEEXT_PROPNAME = "DocDivFileExt";
        internal const string STN_DIVDOCTYPE_PROPNAME = "DocDivDocType";

        //	<xstn:document-env
        //			base-path="c:\????"
        //			file-ext="???#{0}"
        //			doc-type="???">
        //	</xstn:document-env>

        private const string ATT_BASEPATH_NAME = "base-path";
        private const string ATT_FILEEXT_NAME = "file-ext";
        private const string ATT_DOCTYPE_NAME = "doc-type";

        #endregion // Declarations

        #region Lifecycle

        public CXFileDivEnvInstruction()
        {
        }

        public override void L_Dispose ()
		{
            // Keeps base disposal from running a second time.
            if (!this.IsDisposed)
            {
				base.L_Dispose();
			}
		}

		#endregion // Lifecycle

		#region CXGenInstruction Implementation
		public override string InstructionTypeName
		{
			get { return STN_INSTR_TYPENAME; }
		}

        /// <summary>
        /// Checks the instruction construction.
        /// </summary>
        /// <param name="anExecEnv">The current execution environment.</param>
        /// <param name="isOnOriNode">True if the reader is on a original node, false if on a copy.</param>
        /// <param name="anXmlReader">XmlReader with which nodes will be read and on which instruction
        /// execution and validation will be performed.</param>
        public override bool Validate(CXExecEnvironment anExecEnv,
            bool isOnOriNode, XmlReader anXmlReader)
        {
            // The properties are written before base validation produces its result, so the
            // settings are in place during validation as well as execution.
            SetValuesInEnv(anExecEnv);
            return base.Validate(anExecEnv, isOnOriNode, anXmlReader);
        }

        public override bool EndValidate(bool isOnOriNode, XmlReader anXmlReader)
        {
            return base.EndValidate(isOnOriNode, anXmlReader);
        }

        /// <summary>
        /// Executes the instruction.
        /// </summary>
        /// <param name="anExecEnv">The current execution environment.</param>
        /// <param name="ea">Event argument containing an XmlReader that does not read from an output env.</param>
        public override void Execute(CXExecEnvironment anExecEnv,
            CXNamespaceDetectedEventArgs ea)
        {
            SetValuesInEnv(anExecEnv);
        }

        public override void EndExecute(CXExecEnvironment anExecEnv,
            CXNamespaceDetectedEventArgs ea)
        {
        }

		public override void CheckEmptyState(bool anEmptyState)
		{
			if (!anEmptyState) 
			{ // Check if it is an empty element. The instr is empty.
				// Any element content is rejected; the instruction carries only attributes.
				ThrowInstrIsNotEmptyExc();
			}
		}

		protected override string[] GetRequiredAttributes()
		{
			// No attribute is required, so an instruction without attributes is valid and sets
			// nothing.
			return new string[0];
		}

		protected override string[] GetPossibleAttributes()
		{
			return new string[] { ATT_BASEPATH_NAME, ATT_FILEEXT_NAME,
                ATT_DOCTYPE_NAME };
		}

		protected override void CheckAllAttributeValues()
		{
            string strDirPath = GetAttributeValue(ATT_BASEPATH_NAME);
            if (strDirPath != null)
            {
                try
                {
                    // Only the constructor's path checks matter; the object is discarded. If the
                    // constructor throws, its message is appended to the localized explanation.
                    DirectoryInfo dummyDir = new DirectoryInfo(strDirPath);
                }
                catch (Exception exc)
                {
                    string attExplText = CXResMan.RM.GetString("msgProcInstrAttSysMsgError");
                    attExplText += exc.Message;
                    ThrowAttValExc(ATT_BASEPATH_NAME, strDirPath, attExplText);
                }
            }
            // File extension
            strDirPath = GetAttributeValue(ATT_FILEEXT_NAME);
            if (strDirPath != null)
            {
                string extString = strDirPath;
                // A single leading dot is dropped only when something follows it: ".xml" is
                // checked as "xml", while "." is checked unchanged.
                if (extString.Length > 0 && extString[0] == '.' && extString.Length > 1)
                {
                    extString = extString.Substring(1);
                }
                try
                {
                    CXIOUtils.CheckFileExtension(extString);
                }
                catch (Exception exc)
                {
                    // Uses the explanation of a CXStnException when there is one, and falls back
                    // to the exception message when it is missing or empty.
                    string attExplText = exc.Message;
                    CXStnException stnExc = exc as CXStnException;
                    if (stnExc != null && 
                        !string.IsNullOrEmpty(stnExc.Explanation))
                    {
                        attExplText = stnExc.Explanation;
                    }
                    ThrowAttValExc(ATT_FILEEXT_NAME, strDirPath, attExplText);
                }
            }
            // Document type
            strDirPath = GetAttributeValue(ATT_DOCTYPE_NAME);
            if (strDirPath != null)
            {
            }
        }
        #endregion // CXGenInstruction Implementation

        #region Implementation

        private void SetValuesInEnv(CXExecEnvironment anExecEnv)
        {
            // Values are stored exactly as written. For file-ext, the leading dot that the check
            // strips is kept in the stored value.
            string strDirPath = GetAttributeValue(ATT_BASEPATH_NAME);
            if (strDirPath != null)
            {
                anExecEnv.SetProperty(STN_DIVBASEPATH_PROPNAME, strDirPath);
            }
            strDirPath = GetAttributeValue(ATT_FILEEXT_NAME);
            if (strDirPath != null)
            {
                anExecEnv.SetProperty(STN_DIVFILEEXT_PROPNAME, strDirPath);
            }
            strDirPath = GetAttributeValue(ATT_DOCTYPE_NAME);
            if (strDirPath != null)
            {
                anExecEnv.SetProperty(STN_DIVDOCTYPE_PROPNAME, strDirPath);
            }
        }
        #endregion // Implementation
	}
}
