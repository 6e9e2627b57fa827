/*
 * Parses the XML of a variable-text component into a tree of control definitions and runs
 * instruction-driven passes over XML text: variable filling, pre-processing of a memory stream,
 * and post-processing that may rewrite a file on disk. Each pass uses its own instruction factory,
 * tied to one processing-instruction namespace and built once on first use. The build stack is
 * used only during construction, when this object is the execution controller. Nested definitions
 * are pushed and popped through the internal Start/End methods, and only the root may remain at
 * the end.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.XML;
using Valrozo.CYREZA.XML.PI;
using Valrozo.CYREZA.XML.XPPI;
using Valrozo.Ctls.DesPage.VarText.Comp;
using Valrozo.Ctls.DesPage.VarText.PI;
using Valrozo.Exc;

namespace Valrozo.Model.Text
{
    /// <summary>
    /// Implements the execution-controller interface so the definition parse can be run with this
    /// object as its controller.
    /// </summary>
    public class GenVarTextProcessor : ICXExecController
    {
        private const string STN_IACTPROC_PI_NS     = "http://www.croadx.com/PI/IactProc";
        private const string STN_PREPROC_PI_NS      = "http://www.croadx.com/PI/PreProc";
        private const string STN_POSTPROC_PI_NS     = "http://www.croadx.com/PI/PostProc";

        /// <summary>
        /// The three factories are static, built by their matching properties on first access, and
        /// shared by every instance.
        /// </summary>
        private static CXInstructionFactory sm_iactInstructionTypes;
        private static CXInstructionFactory sm_preInstructionTypes;
        private static CXInstructionFactory sm_postInstructionTypes;
        /// <summary>
        /// Its non-null value is what lets L_Dispose run; it is cleared by L_Dispose and by a
        /// failed build.
        /// </summary>
        private VariableTextFile m_varTextComp;
        private VarTextRoot m_vtRoot;
        /// <summary>
        /// Holds the chain from the root to the definition currently being filled, and is populated
        /// only while InnerGenerate runs.
        /// </summary>
        private Stack<VarTextControl> m_buildStack;

        //---------------------------------------------------------------

        public GenVarTextProcessor(VariableTextFile aVarTextComp)
        {
            // All parsing happens here, so a parse error makes the constructor throw.
            L_Init(aVarTextComp);
        }

        public virtual void L_Dispose()
        {
            // Guarded on the component reference, so a second call does nothing.
            if (m_varTextComp != null)
            {
                m_vtRoot.L_Dispose();
                m_buildStack.Clear(); m_buildStack = null;

                m_vtRoot = null; m_varTextComp = null;
            }
        }

        private void L_Init(VariableTextFile aVarTextComp)
        {
            m_varTextComp = aVarTextComp;
            m_buildStack = new Stack<VarTextControl>();
            m_vtRoot = this.GenerateControlsDefs();
        }

        //---------------------------------------------------------------

        protected static CXInstructionFactory InteractiveInstructionTypes
        {
            get
            {
                // Built on the first read and returned unchanged afterwards; the other two
                // properties follow the same pattern.
                if (sm_iactInstructionTypes == null) InitIactInstructionTypes();
                return sm_iactInstructionTypes;
            }
        }

        protected static CXInstructionFactory PreInstructionTypes
        {
            get
            {
                if (sm_preInstructionTypes == null) InitPreInstructionTypes();
                return sm_preInstructionTypes;
            }
        }

        protected static CXInstructionFactory PostInstructionTypes
        {
            get
            {
                if (sm_postInstructionTypes == null) InitPostInstructionTypes();
                return sm_postInstructionTypes;
            }
        }

        //---------------------------------------------------------------

        private static void InitIactInstructionTypes()
        {
            // Maps six names in the interactive namespace to instruction types; a name means
            // something only within its factory's namespace.
            sm_iactInstructionTypes = new CXInstructionFactory(STN_IACTPROC_PI_NS);
            sm_iactInstructionTypes.AddInstructionType("checkbox", typeof(CheckBoxInstr));
            sm_iactInstructionTypes.AddInstructionType("combobox", typeof(ComboBoxInstr));
            sm_iactInstructionTypes.AddInstructionType("list-item", typeof(ListItemInstr));
            sm_iactInstructionTypes.AddInstructionType("textbox", typeof(TextBoxInstr));
            sm_iactInstructionTypes.AddInstructionType("sf-textbox", typeof(StringFilterTextBoxInstr));
            sm_iactInstructionTypes.AddInstructionType("var-ref", typeof(VarRefInstr));
        }

        private static void InitPreInstructionTypes()
        {
            // Fifteen pre-processing names; datetime, datetime-now and sys-info map to the same
            // types as in the post-processing set, but in a different namespace.
            sm_preInstructionTypes = new CXInstructionFactory(STN_PREPROC_PI_NS);
            sm_preInstructionTypes.AddInstructionType("datetime", typeof(CXDateTimeInstr));
            sm_preInstructionTypes.AddInstructionType("datetime-now", typeof(CXDateTimeNowInstr));
            sm_preInstructionTypes.AddInstructionType("sys-info", typeof(CXSysInfoInstr));
            sm_preInstructionTypes.AddInstructionType("translate", typeof(CXTranslateInstr));
            sm_preInstructionTypes.AddInstructionType("xp-caseconv", typeof(CXXPCaseConvInstr));
            sm_preInstructionTypes.AddInstructionType("xp-contains", typeof(CXXPContainsInstr));
            sm_preInstructionTypes.AddInstructionType("xp-equals", typeof(CXXPEqualsInstr));
            sm_preInstructionTypes.AddInstructionType("xp-startswith", typeof(CXXPStartsWithInstr));
            sm_preInstructionTypes.AddInstructionType("xp-endswith", typeof(CXXPEndsWithInstr));
            sm_preInstructionTypes.AddInstructionType("xp-composite", typeof(CXXPCompositeInstr));
            sm_preInstructionTypes.AddInstructionType("str-filter", typeof(CXXPUniversalStrFilterInstr));
            sm_preInstructionTypes.AddInstructionType("str-filter-type", typeof(CXXPStrFilterTypeInstr));
            sm_preInstructionTypes.AddInstructionType("str-filter-case", typeof(CXXPStrFilterCaseInstr));
            sm_preInstructionTypes.AddInstructionType("str-filter-expr", typeof(CXXPStrFilterExprInstr));
            sm_preInstructionTypes.AddInstructionType("str-filter-value", typeof(CXXPStrFilterValueInstr));
        }

        private static void InitPostInstructionTypes()
        {
            // Six post-processing names, including the document and doctype instructions that only
            // this set knows.
            sm_postInstructionTypes = new CXInstructionFactory(STN_POSTPROC_PI_NS);
            sm_postInstructionTypes.AddInstructionType("datetime", typeof(CXDateTimeInstr));
            sm_postInstructionTypes.AddInstructionType("datetime-now", typeof(CXDateTimeNowInstr));
            sm_postInstructionTypes.AddInstructionType("document", typeof(CXFileDivInstruction));
            sm_postInstructionTypes.AddInstructionType("document-env", typeof(CXFileDivEnvInstruction));
            sm_postInstructionTypes.AddInstructionType("doctype", typeof(CXDocTypeInstruction));
            sm_postInstructionTypes.AddInstructionType("sys-info", typeof(CXSysInfoInstr));
        }

        //---------------------------------------------------------------

        public GenTextFile VarTextComp      { get { return m_varTextComp; } }
        public VarTextRoot VarTextRoot      { get { return m_vtRoot; } }
        /// <summary>
        /// Returns false instead of failing once the root has been cleared by L_Dispose.
        /// </summary>
        public bool HasVariables            { get { return (m_vtRoot != null) ? m_vtRoot.HasVariables : false; } }

        /// <summary>Generate's output controls definitions from the component's
        /// XML text. Does not generate any actual on-screen controls.
        /// </summary>
        private VarTextRoot GenerateControlsDefs()
        {
            // The root is created from the component before parsing, so that definitions found in
            // the text can be attached beneath it.
            VarTextRoot vtRoot = new VarTextRoot(m_varTextComp);

            try
            {
                // On failure the partial tree is disposed and the component reference dropped
                // before the exception is rethrown, so a later L_Dispose finds nothing to do.
                this.InnerGenerate(vtRoot);
            }
            catch (Exception e)
            {
                // -- empty stack and dispose of root
                m_buildStack.Clear();
                vtRoot.L_Dispose();
                m_varTextComp = null;
                throw e;
            }

            return vtRoot;
        }

        //---------------------------------------------------------------

        internal VarTextControl GetCurrentControlDef()
        {
            // Peek throws InvalidOperationException on an empty stack, which is the state outside
            // the build; after L_Dispose the stack is null.
            return m_buildStack.Peek();
        }

        /// <summary>Adds the new control definition and pushes onto the
        /// stack. Follow by an EndAddControlDef() to pop it.</summary>
        internal void StartAddNewControlDef(VarTextControl aVtCtl)
        {
            // Attaching the definition to the current top before pushing it makes later
            // definitions nest under it until EndAddNewControlDef pops it. Each start needs
            // exactly one end, or the check in InnerGenerate fails.
            m_buildStack.Peek().AddControl(aVtCtl);
            m_buildStack.Push(aVtCtl);
        }

        /// <summary>Pops the currently added control definition.</summary>
        internal void EndAddNewControlDef()
        {
            m_buildStack.Pop();
        }

        private void InnerGenerate(VarTextRoot aVTRoot)
        {
            // -- start with the root control
            m_buildStack.Clear();
            // The root sits at the bottom of the stack, so top-level definitions become its
            // children.
            m_buildStack.Push(aVTRoot);

            // -- parse XML text
            ParseXmlVarText(aVTRoot.VarText, InteractiveInstructionTypes, this, false);
            // Unbalanced start/end calls either leave extra entries or pop the root; both are
            // reported as an internal error.
            if ((m_buildStack.Count != 1) || (m_buildStack.Peek() != aVTRoot))
            {
                // -- internal error - unexpected state
                string errMsg = CXResMan.RM.GetString("msgVarTextStackError");
                StnException stnExcp = new StnException(errMsg);
                throw GetVarTextException(stnExcp);
            }
            // Emptied after a successful build too, so GetCurrentControlDef fails if called later.
            m_buildStack.Clear();
        }

        protected void ReplaceVariables()
        {
            // The root, not this object, is the execution controller here. True makes a text
            // without a processing source an error, which ReplaceVars wraps as a VarTextException.
            string t = ReplaceVars(m_vtRoot.VarText, InteractiveInstructionTypes, m_vtRoot, true);
            m_vtRoot.SetFilledVarText(t); // -- set it
        }

        /// <summary>Does XSLT-like text automated <name>-value replacement.
        /// </summary>
        /// <param name="anXmlVarText">Variable text in XML format.</param>
        /// <returns>Variable text in XML format, with the variables substituted.</returns>
        private string ReplaceVars(string anXmlVarText,
            CXInstructionFactory anInstrFactory, ICXExecController anExecController,
            bool throwErrOnNoDetect)
        {
            string tgtString = null;
            MemoryStream tgtStream = null;
            try
            {
                // If the inner overload returns a new stream, it has already closed the one
                // created here, so the finally closes only the stream tgtStream now refers to.
                tgtStream = CXIOUtils.GetUTF8MemoryStream(anXmlVarText);
                tgtStream = ReplaceVars(tgtStream, anInstrFactory, anExecController, throwErrOnNoDetect);
                tgtString = CXIOUtils.GetUTF8String(tgtStream);
            }
            finally { if (tgtStream != null) tgtStream.Close(); }
            return tgtString;
        }

        /// <summary>Helper that does XSLT-like text automated <name>-value replacement.</summary>
        /// <param name="aSourceStream">Source file to be parsed and processed.</param>
        private MemoryStream ReplaceVars(MemoryStream aSourceStream,
            CXInstructionFactory anInstrFactory, ICXExecController anExecController,
            bool throwErrOnNoDetect)
        {
            // Starts as the source so that the undetected and unmodified cases return the caller's
            // own stream.
            MemoryStream tgtStream = aSourceStream;
            CXXmlProcessor xmlProc = null;
            try
            {
                xmlProc = new CXXmlProcessor(anInstrFactory);
                xmlProc.ExecutionEnvironment.ExecController = anExecController;

                bool noXsiFound = false;
                try
                { xmlProc.SetXMLSource(aSourceStream); }
                catch (CXStnException e)
                {
                    // -- OK: file processing source content does not exist
                    //  - just return the original stream
                    if (throwErrOnNoDetect) throw e;
                    noXsiFound = true;
                }

                if (!noXsiFound)
                {
                    // -- validate XML
                    xmlProc.Validate();

                    // -- process content
                    CXXmlWriter xmlWriter = xmlProc.Run();

                    // -- close the processing stream
                    // -- - if the source file itself is modified, must close it first
                    //      and thus make it inaccessible to the xmlWriter
                    bool xsModified = xmlProc.IsSourceModified;
                    // The writer is closed with false exactly when its inner stream is handed
                    // back; otherwise it is closed with true and its output is not used.
                    try
                    {
                        // The writer's stream replaces the source only when the run changed it;
                        // the source is then closed, so callers must use only the returned stream.
                        if (xsModified)
                        {
                            xmlProc.Close();
                            xmlProc = null;

                            tgtStream = xmlWriter.InnerStream; // -- store to return later

                            aSourceStream.Close(); // -- close the source file
                        }
                    }
                    finally
                    { xmlWriter.Close(!xsModified); }
                }
            }
            catch (Exception e) { throw GetVarTextException(e); }
            finally { if (xmlProc != null) xmlProc.Close(); }

            return tgtStream;
        }

        protected MemoryStream HandlePreProcessing(MemoryStream aSourceStream, bool throwExcOnSourceErr)
        {
            // Follows the same stream hand-off as ReplaceVars, but with the pre-processing set and
            // no execution controller. Exceptions propagate unwrapped, and the caller wraps them
            // itself.
            MemoryStream tgtStream = aSourceStream;
            CXXmlProcessor xmlProc = null;
            try
            {
                xmlProc = new CXXmlProcessor(PreInstructionTypes);

                bool noXsiFound = false;
                try
                { xmlProc.SetXMLSource(aSourceStream); }
                catch (CXStnException e)
                {
                    // -- OK: file processing source content does not exist
                    //  - just return the original stream
                    if (throwExcOnSourceErr) throw e;
                    noXsiFound = true;
                }

                if (!noXsiFound)
                {
                    // -- validate XML
                    xmlProc.Validate();

                    // -- process content
                    CXXmlWriter xmlWriter = xmlProc.Run();

                    // -- close the processing stream
                    // -- - if the source file itself is modified, must close it first
                    //      and thus make it inaccessible to the xmlWriter
                    bool xsModified = xmlProc.IsSourceModified;
                    try
                    {
                        if (xsModified)
                        {
                            xmlProc.Close();
                            xmlProc = null;

                            tgtStream = xmlWriter.InnerStream; // -- store to return later

                            aSourceStream.Close(); // -- close the source file
                        }
                    }
                    finally
                    { xmlWriter.Close(!xsModified); }
                }
            }
            finally { if (xmlProc != null) xmlProc.Close(); }

            return tgtStream;
        }

        protected void HandlePostProcessing(string aTargetPath, string aBaseTargetPath,
            bool throwExcOnSourceErr)
        {
            CXXmlProcessor xmlProc = null;
            try
            {
                xmlProc = new CXXmlProcessor(PostInstructionTypes);
                // The base path is made available to the instructions under the property name
                // DocDivBasePath, unchanged.
                xmlProc.ExecutionEnvironment.SetProperty("DocDivBasePath", aBaseTargetPath);


                bool noXsiFound = false;
                try
                { xmlProc.SetXMLSource(aTargetPath); }
                catch (CXStnException e)
                {
                    // -- OK: file processing source content does not exist
                    //  - just leave the target file as it is
                    if (throwExcOnSourceErr) throw e;
                    noXsiFound = true;
                }

                if (!noXsiFound)
                {
                    // -- validate XML
                    xmlProc.Validate();

                    // -- process content
                    CXXmlWriter xmlWriter = xmlProc.Run();

                    // -- close the processing stream
                    // -- - if the source file itself is modified, must close it first
                    //      and thus make it inaccessible to the xmlWriter
                    bool xsModified = xmlProc.IsSourceModified;
                    FileStream fs = null;
                    try
                    {
                        try
                        {
                            if (xsModified)
                            {
                                // The processor is closed before the same path is opened for
                                // writing.
                                xmlProc.Close();
                                xmlProc = null;

                                // FileMode.Create creates or truncates the target, so the new
                                // content replaces the whole file. The loop copies 1024-byte
                                // chunks until a read returns 0; for example, 2500 bytes take
                                // reads of 1024, 1024 and 452, then a final 0.
                                fs = new FileStream(aTargetPath, FileMode.Create);
                                byte[] bytes = new byte[1024];
                                int bytesRead = 0;
                                do
                                {
                                    bytesRead = xmlWriter.InnerStream.Read(bytes, 0, bytes.Length);
                                    if (bytesRead > 0) fs.Write(bytes, 0, bytesRead);
                                } while (bytesRead > 0);
                            }
                        }
                        catch (Exception e)
                        {
                            // On a copy failure the file is closed without flushing and fs is set
                            // to null, so the outer finally does not close it again; the error is
                            // then rethrown.
                            if (fs != null) { try { fs.Close(); } catch { } fs = null; }
                            throw e;
                        }
                    }
                    finally
                    {
                        // On the normal path the file is flushed and closed. The writer is closed
                        // with true in every case, since its stream is never returned from this
                        // method.
                        if (fs != null) { fs.Flush(); fs.Close(); }
                        xmlWriter.Close(true);
                    }
                }
            }
            finally { if (xmlProc != null) xmlProc.Close(); }
        }

        //---------------------------------------------------------------

        private void ParseXmlVarText(string anXmlVarText,
            CXInstructionFactory anInstrFactory, ICXExecController anExecController,
            bool throwErrOnNoDetect)
        {
            MemoryStream tgtStream = null;
            try
            {
                tgtStream = CXIOUtils.GetUTF8MemoryStream(anXmlVarText);
                ParseXmlVarText(tgtStream, anInstrFactory, anExecController, throwErrOnNoDetect);
            }
            finally { if (tgtStream != null) tgtStream.Close(); }
        }

        /// <summary>
        /// Runs the processor only for its effect on the execution controller; the writer's output
        /// is closed and discarded.
        /// </summary>
        private void ParseXmlVarText(MemoryStream aSourceStream,
            CXInstructionFactory anInstrFactory, ICXExecController anExecController,
            bool throwErrOnNoDetect)
        {
            CXXmlProcessor xmlProc = null;
            try
            {
                xmlProc = new CXXmlProcessor(anInstrFactory);
                xmlProc.ExecutionEnvironment.ExecController = anExecController;

                bool noXsiFound = false;
                try
                { xmlProc.SetXMLSource(aSourceStream); }
                catch (CXStnException e)
                {
                    // -- OK: file processing source content does not exist
                    if (throwErrOnNoDetect) throw e;
                    noXsiFound = true;
                }

                if (!noXsiFound)
                {
                    // -- validate XML
                    xmlProc.Validate();

                    // -- process content
                    CXXmlWriter xmlWriter = xmlProc.Run();

                    // -- close the processing stream
                    xmlWriter.Close(true);
                }
            }
            catch (Exception e) { throw GetVarTextException(e); }
            finally { if (xmlProc != null) xmlProc.Close(); }
        }

        /// <summary>
        /// Same message layout as the query variant, but always headed by msgVarTextProcError. For
        /// example, a CXStnException with no inner exception and explanation "E" yields header,
        /// blank line, its message, ":\n", "E", and its help topic.
        /// </summary>
        private VarTextException GetVarTextException(Exception e)
        {
            StringBuilder sb = new StringBuilder(); // -- explanation construction
            sb.Append(CXResMan.RM.GetString("msgVarTextProcError"));
            sb.Append("\n\n");
            sb.Append(e.Message);

            // -- handle explanation, help topic if this is an Stn exception -OR-
            //  look for an inner stn exception

            ICXHelpTopic helpTopic = null;
            if ((e.InnerException != null)
                && !String.IsNullOrEmpty(e.InnerException.Message))
            {
                // -- add inner message as explanation
                sb.Append("\n\n");
                sb.Append(e.InnerException.Message);
            }
            else
            {
                // -- add rest of explanation from Stn exception, if possible
                CXStnException stnException = e as CXStnException;
                if (stnException != null)
                {
                    if (stnException.Explanation != null)
                    {
                        sb.Append(":\n");
                        sb.Append(stnException.Explanation);
                        helpTopic = stnException.HelpTopic;
                    }
                }
            }

            string message = sb.ToString();

            VarTextException newException
                = new VarTextException(message, null, helpTopic);
            return newException;
        }
    }

}
