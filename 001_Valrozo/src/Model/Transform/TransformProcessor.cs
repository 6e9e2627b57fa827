/*
 * Runs an XSLT transform whose stylesheet is the component's variable text after variable
 * substitution, and writes the output to a target file resolved against the project path.
 * IntDoProcessing drives the sequence: it refreshes settings from the definition file, checks the
 * target path, applies the additional-command security policy and fills variables. It then
 * optionally pre-processes the stylesheet, loads it and runs it on the data document, and
 * optionally post-processes the output and runs the additional command. Load and transform
 * failures are gathered into one TransformException, which is thrown only after the reader, writer
 * and stream are closed.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Windows.Forms;
using System.Threading;

using Valrozo.Model.Text;
using Valrozo.Main;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Dialog.MessageBox;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.IO;

namespace Valrozo.Model.Transform
{
	public class TransformProcessor : GenVarTextProcessor
	{
		private string m_targetPath = null;
		private string m_addCommand = null;
        private string m_altResultPath = null;
        private ProcessingMode m_procMode;

		public TransformProcessor(TransformDefFile aTransformDefComp) : base(aTransformDefComp)
		{
			L_Init(aTransformDefComp);
		}

		public override void L_Dispose()
		{
			base.L_Dispose();
		}

		private void L_Init(TransformDefFile aTransformDefComp)
		{
			m_targetPath	= aTransformDefComp.TargetPath;
			m_addCommand	= aTransformDefComp.AdditionalCommand;
            m_altResultPath = aTransformDefComp.AltResultPath;

            m_procMode = aTransformDefComp.ProcMode;
        }

		public string TargetPath
		{
			get { return m_targetPath; }
		}

		/// <summary>
		/// Resolves to the alternate result path when one is set, otherwise to the target path; the
		/// value stays relative until PrepareTargetPath combines it with the project path.
		/// </summary>
		public string ResultPath
		{
			get { 
                if (String.IsNullOrEmpty(m_altResultPath))
                {
                    return m_targetPath;
                }
                else
                {
                    return m_altResultPath;
                }
            }
		}

		public string DoProcessing(string aProjectPath, XmlDocument anXmlDataDoc)
		{
			return IntDoProcessing(aProjectPath, anXmlDataDoc);
		}

		private string IntDoProcessing(string aProjectPath, XmlDocument anXmlDataDoc)
		{
            // The transform keeps this processor between runs: its attributes are read again, so a
            // target path, command or mode set after the processor was made applies to this run.
            L_Init((TransformDefFile)VarTextComp);
            string targetPath = m_targetPath;
            // An empty or missing target path aborts the run before any file is touched.
            if (String.IsNullOrEmpty(targetPath))
			{
				throw new TransformException(RM.GetString("msgXsltNoTargetPathError"));
			}

			// The security check runs before any file work, so a blocked or declined command stops
			// the run without creating the target file.
			if (!String.IsNullOrEmpty(m_addCommand))
			{
				HandleAddCmdSecurity();
			}

			if (this.HasVariables)
			{
				this.ReplaceVariables();
			}

            TransformException tex = null;
            TextWriter writer = null;
            XmlTextReader xtr = null;
            MemoryStream msFilledVarTxt = null;

			try
			{
				try
				{
					// Failures in resolving the path or creating the writer fall through to the
					// outer catch and are reported as target-path errors.
					targetPath = PrepareTargetPath(targetPath, aProjectPath);

					writer = new StreamWriter(targetPath);

					try
					{
						// The filled variable text is the stylesheet itself, not the input data.
						msFilledVarTxt = CXIOUtils.GetUTF8MemoryStream(VarTextRoot.FilledVarText);
							
						msFilledVarTxt = HandlePreProcessing(msFilledVarTxt);

						xtr = new XmlTextReader(msFilledVarTxt);
						// With no resolver on the reader, external references in the stylesheet
						// text are not resolved at this level; xsl:import and xsl:include are
						// resolved by the XmlUrlResolver passed to Load.
						xtr.XmlResolver = null;
						
						XslCompiledTransform xsltProc = new XslCompiledTransform();
						try
						{
							XsltSettings xsltSettings = new XsltSettings();
							
							// The stylesheet gets the document() function and embedded script only
							// when the security controller trusts XSLT.
							if (MainApp.SecurityController.TrustedXSLT)
							{
								xsltSettings.EnableDocumentFunction = true;
								xsltSettings.EnableScript = true;
							}
							xsltProc.Load(xtr, xsltSettings, new XmlUrlResolver());

							try
							{
								if (anXmlDataDoc != null)
								{
									xsltProc.Transform(anXmlDataDoc, null, writer);
								}
								else
								{
									// A null data document raises no exception here; it is
									// recorded as the pending error, so cleanup still runs before
									// the error is thrown.
									tex = new TransformException(RM.GetString("msgXsltNoInputDocError"));
								}
							}
							catch (ArgumentNullException ane)
							{
								tex = GetTransformException("msgXsltTransformError", ane);
							}
							catch (XsltException xe)
							{
								tex = GetTransformException("msgXsltTransformError", xe);
							}
						}
						catch (ArgumentNullException ane)
						{
							tex = GetTransformException("msgXsltLoadError", ane);
						}
						catch (XsltException xe)
						{
							tex = GetTransformException("msgXsltLoadError", xe);
						}
					}
					catch (Exception e)
					{
						// A TransformException coming from pre-processing is kept as it is; any
						// other exception is wrapped as a preparation error.
						TransformException ten = e as TransformException;
						if (ten == null)
						{
							tex = GetTransformException("msgXsltPrepareError", e);
						}
						else
						{
							tex = ten;
						}
					}
				}
				catch (Exception e)
				{
					tex = GetTransformException("msgXsltTargetPathError", e);
				}
			}
			finally
			{
				if (xtr != null && xtr.ReadState != ReadState.Closed)
				{
					xtr.Close();
				}
				if (writer != null)
				{
					writer.Flush();
					writer.Close();
				}
				// A closed MemoryStream reports CanSeek as false, so this test skips a stream that
				// is already closed.
				if (msFilledVarTxt != null && msFilledVarTxt.CanSeek)
				{
					msFilledVarTxt.Close();
				}
			}
			if (tex != null)
			{
				throw tex;
            }

            // Post-processing and the additional command run only after a transform without
            // errors, and each of them throws its own TransformException on failure.
            HandlePostProcessing(targetPath, aProjectPath);
            
            HandleAdditionalCmd(aProjectPath);

            // The returned path is the alternate result path when one is set, so it can differ
            // from the file that was just written.
            return PrepareTargetPath(ResultPath, aProjectPath);
		}

		private void HandleAddCmdSecurity()
		{
			// Block always throws, with a help topic. Demand shows a yes/no dialog with the
			// command text and throws if the user answers No. Execute lets the run continue, and
			// so does any other value.
			switch (MainApp.SecurityController.TransformAddCmd)
			{
				case AppSecurityController.TransformAddCmdMode.Block:
					{
						throw new TransformException(RM.GetString("msgXsltAddCmdNotAllowed"), null,
							new CXHelpAttribute("hdlgErrXsltAddCmdNotAllowed"));
					}
				case AppSecurityController.TransformAddCmdMode.Demand:
					{
						string title = RM.GetString("msgTransformAddCmdExec");
						StringBuilder msg = new StringBuilder();
						msg.Append(RM.GetString("msgTransformAddCmdExecH"));
						msg.Append("\n\n");
						msg.Append(RM.GetString("msgTransformAddCmdExecH2"));
						msg.Append("\n");
						msg.Append(m_addCommand);

						CXDialogResult res = CXMessageBox.ShowMessage(CXIconType.None, 
							title, msg.ToString(), CXMessageType.YesNo, 
							new CXHelpAttribute("hdlgTransformAddCmdExec"));
						if (res.DlgResult == DialogResult.No)
						{
							throw new TransformException(true);
						}
						break;
					}
				case AppSecurityController.TransformAddCmdMode.Execute:
					{
						break;
					}
			}
		}

		private string PrepareTargetPath(string aTargetPath, string aProjectPath)
		{
			string targetPath = aTargetPath;
			// A leading "." plus separator is stripped before combining. For example, ".\out.html"
			// with project "C:\proj" yields "C:\proj\out.html". A rooted target comes back
			// unchanged from Path.Combine.
			if (targetPath.Length > 1 && targetPath[0] == '.' && targetPath[1] == Path.DirectorySeparatorChar)
			{
				targetPath = targetPath.Substring(2);
			}
			targetPath = Path.Combine(aProjectPath, targetPath);
            return targetPath;
		}

		private TransformException GetTransformException(string aMessageID, Exception e)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(RM.GetString(aMessageID));
			sb.Append("\n\n");
			sb.Append(e.Message);
			ICXHelpTopic helpTopic = null;
			// The inner exception's message takes priority. A CXStnException explanation is
			// appended only when that message is absent, and that branch is the only source of a
			// help topic.
			if (e.InnerException != null && !String.IsNullOrEmpty(e.InnerException.Message))
			{
				sb.Append("\n\n");
				sb.Append(e.InnerException.Message);
			}
			else
			{
				CXStnException sne = e as CXStnException;
				if (sne != null && sne.Explanation != null)
				{
					sb.Append(":\n");
					sb.Append(sne.Explanation);
					helpTopic = sne.HelpTopic;
				}
			}
			string errMsg = sb.ToString();
			TransformException tex = new TransformException(errMsg, null, helpTopic);
			return tex;
		}

		private MemoryStream HandlePreProcessing(MemoryStream aSourceStream)
		{
			MemoryStream procStream = aSourceStream;

			// Auto also runs the pre-processing step but passes false, while Pre passes true
			// to the overload.
			bool isPreProc = m_procMode == ProcessingMode.Pre;
			if (m_procMode == ProcessingMode.Auto || isPreProc)
			{
				try
				{
					procStream = HandlePreProcessing(procStream, isPreProc);
				}
				catch (Exception e)
				{
					// Any failure in the pre-processing overload is rewrapped as a pre-processing
					// error that carries its messages.
					TransformException tex = GetTransformException("msgTransformPreError", e);
					throw tex;
				}

			}
			return procStream;
        }

        private void HandlePostProcessing(string aTargetPath, string aProjectPath)
        {
            bool isPostProc = m_procMode == ProcessingMode.Post;
            if (m_procMode == ProcessingMode.Auto || isPostProc)
            {
                try 
	            {	        
                    // The post-processing overload receives the project's transform target
                    // directory, built from STN_TARGETDIR_NAME.
                    string userTransformPath = Path.Combine(aProjectPath, TransformDefFile.STN_TARGETDIR_NAME);
                    HandlePostProcessing(aTargetPath, userTransformPath, isPostProc);
                }
                catch (Exception e)
                {
                    TransformException tex = GetTransformException("msgTransformPostError", e);
                    throw tex;
                }
            }
        }

        private void HandleAdditionalCmd(string aProjectPath)
        {
            if (!String.IsNullOrEmpty(m_addCommand))
            {
                TransformException tex = null;

                try
                {
                    // A non-zero exit code becomes an error whose localized message is formatted
                    // with that code. A CXExtProcessException is wrapped with its messages, while
                    // other exception types propagate unchanged.
                    int errCode = CXEnvironment.StartProcess(m_addCommand, false, false, true, aProjectPath);
                    if (errCode != 0)
                    {
                        string msg = RM.GetString("msgXsltAddCmdInternalErr");
                        msg = String.Format(Thread.CurrentThread.CurrentCulture, msg, errCode);
                        tex = new TransformException(msg);
                    }
                }
                catch (CXExtProcessException pe)
                {
                    tex = GetTransformException("msgXsltAddCmdError", pe);
                }
                if (tex != null)
                {
                    throw tex;
                }
            }
        }
    }
}
