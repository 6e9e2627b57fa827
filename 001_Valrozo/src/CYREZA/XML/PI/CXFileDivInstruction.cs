using System;
using System.Xml;
using System.IO;
using System.Text;

using Valrozo.CYREZA;
using Valrozo.Exc;
using Valrozo.TypeLib.XML;

namespace Valrozo.CYREZA.XML.PI {
    /// <summary>
    /// Processing instruction that writes its content into a separate document file.
    /// </summary>
    public class CXFileDivInstruction : CXGenInstruction {
        public const string STN_INSTR_TYPENAME = "document";
        private const string ATT_HREF_NAME = "href";
        private const string ATT_XDECL_NAME = "xml-decl";
        private const string ATT_INDENT_NAME = "indent";

        /// <summary>
        /// construct
        /// </summary>
        public CXFileDivInstruction() {
        }

        public override void L_Dispose() {
            // Releases a writer left open when EndExecute was not reached. One already closed
            // elsewhere is not flushed again.
            if(!this.IsDisposed) {
                if(m_currWriter != null) {
                    // close writer if not already closed by some Code Provider
                    if(m_currWriter.WriteState != WriteState.Closed) {
                        m_currWriter.Flush();
                        m_currWriter.Close();
                    }
                    m_currWriter = null;
                }

                base.L_Dispose();
            }
        }

        public override string InstructionTypeName {
			get { return STN_INSTR_TYPENAME; }
		}

        public override bool Validate(
            CXExecEnvironment anExecEnv,
            bool isOnOriNode,
            XmlReader anXmlReader
        ) {
            //get destination
            FileInfo fileInfo =
                GetDestination(anExecEnv);

            // GetDestination runs here only for its checks: a missing project or a forbidden
            // target throws before the base validation.
            return base.Validate(anExecEnv, isOnOriNode, anXmlReader);
        }

        public override bool EndValidate(
            bool isOnOriNode,
            XmlReader anXmlReader
        ) {
            return base.EndValidate(isOnOriNode, anXmlReader);
        }


        // prepare generator: open file
        public override void Execute(CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea) {
            // Creates the file and redirects output. The previous writer is saved so that
            // EndExecute can restore it, so Execute and EndExecute must come in pairs.
            m_currWriter =
				GetDocumentWriter(anExecEnv);

            // save old writer
            m_oldWriter = ea.Writer;

            // place writer from current document to put the
            // the transformed document there
			ea.Writer = m_currWriter;

        }

        // close file
        public override void EndExecute(CXExecEnvironment anExecEnv,CXNamespaceDetectedEventArgs ea)
         {
            // is here not really useful, but could help to find an error
            // where another prog opens an document before this is closed.
            if(m_currWriter != ea.Writer) {
				// Thrown when the active writer is no longer this one, which means another
				// document instruction did not end properly.
				throw new StnException("Writer sync error");
            }
            m_currWriter.Flush();
            m_currWriter.Close();
            m_currWriter = null;



            // restore old writer
            ea.Writer = m_oldWriter;
            // Clearing both fields lets L_Dispose skip the writer that has already been closed.
            m_oldWriter = null;
        }

        public override void CheckEmptyState(bool anEmptyState) {
            if(anEmptyState) {
				// Throws if the instruction has no content, so no empty output file is produced.
				ThrowInstrIsEmptyExc();
            }
        }

        protected override string[] GetRequiredAttributes() {
            string[] reqAtts = new string[1];
            reqAtts[0] = ATT_HREF_NAME;
            return reqAtts;
        }
        protected override string[] GetPossibleAttributes() {
            string[] posAtts = new string[3];
            posAtts[0] = ATT_HREF_NAME;
            posAtts[1] = ATT_XDECL_NAME;
            posAtts[2] = ATT_INDENT_NAME;
            return posAtts;
        }
        protected override void CheckAllAttributeValues() {
            // 1) check href
            string attVal = GetAttributeValue(ATT_HREF_NAME);
			try {
				// The FileInfo is built only to let malformed paths throw; its value is discarded.
				FileInfo fileInfo = new FileInfo(attVal);
			}
			catch(Exception testFileInfoExc)
			{
				string messageToDisplay =
					CXResMan.RM.GetString("msgProcInstrAttSysMsgError");
				messageToDisplay += testFileInfoExc.Message;
				ThrowAttValExc(
					ATT_HREF_NAME,
					attVal,
					messageToDisplay
				);
			}

            // 2) check xml-decl
            attVal = GetAttributeValue(ATT_XDECL_NAME);
			// Only the exact lowercase strings "true" and "false" are accepted; a missing
			// attribute is allowed.
			if(attVal != null && attVal != "true" && attVal != "false")
			{
				string messageToDisplay =
					CXResMan.RM.GetString("msgProcInstrAttBoolError");
				ThrowAttValExc(
					ATT_XDECL_NAME,
					attVal,
					messageToDisplay
				);
			}

			// 3) check indent
            attVal = GetAttributeValue(ATT_INDENT_NAME);
			if(attVal != null && attVal != "true" && attVal != "false")
			{
				string messageToDisplay =
					CXResMan.RM.GetString("msgProcInstrAttBoolError");
				ThrowAttValExc(
					ATT_INDENT_NAME,
					attVal,
					messageToDisplay
				);
			}

        }

        private FileInfo GetDestination(CXExecEnvironment anEnv) {
            Valrozo.Model.Project currProj =
				Valrozo.Main.ProjHandler.Inst.CurrentProject;
            if(currProj == null) {
                throw new StnException("No current project");
            }

			//get file name att
            string fileName = GetAttributeValue(ATT_HREF_NAME);
			// A missing href would throw here, but it is declared required, so attribute checking
			// rejects it first.
			fileName = fileName.Trim();
            

            //check if default base path is set
            string docDivBasePath = anEnv.GetProperty("DocDivBasePath");
            // Relative base paths are resolved against the project folder; the default is
            // user\transform.
            if(string.IsNullOrEmpty(docDivBasePath)) {
                //set default base path
                docDivBasePath = 
                    Path.Combine(currProj.Path, "user", "transform");
            } else {
                //add base path set in execution environment
                docDivBasePath = 
                    Path.Combine(currProj.Path, docDivBasePath);
            }

            //add default path
            fileName = Path.Combine(docDivBasePath, fileName);

			FileInfo destFileInfo = new FileInfo(fileName);
            //check if we have <xx>.<extension>.
			//So it must be a file name without extension
            string strExt = destFileInfo.Extension;
            // An empty extension covers both "Test" and "Test.". In the second case appending
            // ".xml" gives "Test..xml".
            if(string.IsNullOrEmpty(strExt)) {
                //e.g Test.
                //Test..

                //Get the Default extension in case we have one.
                string docDivExt = anEnv.GetProperty("DocDivFileExt");
                if(!string.IsNullOrEmpty(docDivExt)) {

                    //Use default extension.
                    //validate that the default extension has
                    //a period at the beginning.
                    if(docDivExt[0] != '.') {
                        // "xml" becomes ".xml", so the property may be given with or without a
                        // leading period.
                        docDivExt = "."+docDivExt;
                    }

                    //adjust file name
                    fileName = fileName + docDivExt;
                    strExt = docDivExt;

                    //reset file info
                    destFileInfo = new FileInfo(fileName);
                }
            }
            
            try {
				// Ensures the target directory is one that is admitted, the project's
				// user\transform or the Personal folder, and that the file itself is allowed.
				// Errors are rethrown with their explanation joined to the message.
				Valrozo.IO.IOHelper.IsAdmittedTargetDirPath(
					destFileInfo.DirectoryName, currProj, Path.Combine("user", "transform"), sm_allowedSpecialFoldersForSave
				);
                Valrozo.IO.IOHelper.IsAdmittedTargetFile(destFileInfo);
            } catch(CXStnException excReported) {
                string msg = excReported.Message;
                if(!string.IsNullOrEmpty(excReported.Explanation)) {
                    msg += "\n\n" + excReported.Explanation;
                }
				throw new StnException(msg);
            }

            return destFileInfo;
        }

        private XmlWriter GetDocumentWriter(CXExecEnvironment anEnv) {
            XmlWriter writer = null;// return value
            bool doWriteDecl = false;// controls writing of xml-decl tag
			
			//First get and validate the file

			FileInfo fi = GetDestination(anEnv);

			//if the directory do not exists, create it

			if(! fi.Directory.Exists)
			{
				// Missing directories are created so that nested href paths work.
				fi.Directory.Create();
			}

			//Next config the writer.
			//The indentation flag is default true.

			//Furthermore needed to handle the UTF-8 encoding

			XmlWriterSettings settingsObj = new XmlWriterSettings();
			// The writer owns the file stream, so closing the writer releases the file.
			settingsObj.CloseOutput = true;
			// UTF-8 without byte order mark, which is not allowed e.g. in PHP files
			settingsObj.Encoding = new UTF8Encoding(false);

			string indentVal = GetAttributeValue(ATT_INDENT_NAME);
			if(!string.IsNullOrEmpty(indentVal)) {
				// Any non-empty value other than "true" turns indentation off; when the attribute
				// is missing the default is indented.
				settingsObj.Indent = (indentVal == "true");
			} else {
				settingsObj.Indent = true;
			}

            //handle xml-decl
            string xdeclVal = GetAttributeValue(ATT_XDECL_NAME);
            if(!string.IsNullOrEmpty(xdeclVal)) {
				// The explicit attribute wins. Without it the declaration is left out for .htm,
				// .html and .php. With no extension the setting of XmlWriterSettings is kept.
				settingsObj.OmitXmlDeclaration = (xdeclVal != "true");
            }
            else {
                //if not specified, test the extension
                string strExt = fi.Extension;
                if(!string.IsNullOrEmpty(strExt)) {
                    doWriteDecl = (strExt!=".htm" && strExt!= ".html" && strExt != ".php");
					settingsObj.OmitXmlDeclaration = !doWriteDecl;
                }
            }
            //create

			writer = XmlWriter.Create(fi.FullName, settingsObj);

            //write dtd
            string docType = anEnv.GetProperty("DocDivDocType");
            if(!string.IsNullOrEmpty(docType)) {
                // The doctype is written directly after creation, so it comes before any content.
                writer.WriteDocType(docType, null, null, null);
            }

            return writer;
        }

        private XmlWriter m_oldWriter;
        private XmlWriter m_currWriter;

        /// <summary>
        /// Personal is the only special folder where saving is allowed besides the project folder.
        /// </summary>
        private static Environment.SpecialFolder[] sm_allowedSpecialFoldersForSave =
            new Environment.SpecialFolder[] {
					System.Environment.SpecialFolder.Personal
           };
    }
}
