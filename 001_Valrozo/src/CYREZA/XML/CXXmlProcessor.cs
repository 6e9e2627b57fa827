/*
 * Runs meta instructions embedded in an XML source, either only checking them (Validate) or
 * executing them while copying the rest of the source into a new writer (Run). Both paths drive a
 * CXCopyParser whose stop namespace is the instruction factory's namespace. Each element or end
 * element in that namespace raises an event, which this class turns into creating, pushing,
 * executing and popping CXGenInstruction objects on a stack, so a nested instruction sees its
 * enclosing instruction as parent. Instruction elements and their attributes are left out of the
 * copy. Call SetXMLSource before Validate or Run; each rewinds the source after a successful pass.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using Valrozo.Exc;
using Valrozo.CYREZA.XML.PI;

namespace Valrozo.CYREZA.XML {

    /// <summary>
    /// Processing of XML data based on meta instructions
    /// </summary>
    public class CXXmlProcessor {

        /// <summary>
        /// Creates a transformation processor using given instruction factory
        /// </summary>
        /// <param name="anInstrFact">an instruction factory object</param>
        public CXXmlProcessor (CXInstructionFactory anInstrFact) {
            // A null factory is rejected at once because every source, validation and run reads
            // its NamespaceURI and creates instructions from it.
            if (anInstrFact == null) {
                throw new ArgumentNullException ("InstructionFactory");
            }
            m_instrFact = anInstrFact;

            L_Init ();
        }

        /// <summary>
        /// Closes the XML Reader, destroys all instruction objects, clears the environment
        /// and closes the instruction factory
        /// </summary>
        public void Close () {
            // Instructions still on the stack here are ones whose end was never processed, for
            // example after a run that threw midway; they are disposed innermost first.
            CXGenInstruction xInstr = null;
            while (m_instrStack.Count > 0) {
                xInstr = m_instrStack.Pop ();
                xInstr.L_Dispose ();
            }
            m_execEnv.Clear ();
            // Close errors are swallowed here so that the factory reference is still dropped;
            // SetXMLSource passes true instead and lets them surface.
            CloseSource (false);
            // With the factory gone, SetXMLSource can no longer build a reader, so Close ends the
            // processor's use.
            m_instrFact = null;
        }

        private void CloseSource (bool throwExcOnErr) {
            if (m_xmlSource != null) {
                try {
                    // The argument is true when the source was opened from a file path and false
                    // when it came from a memory stream.
                    m_xmlSource.Close (m_sourceFilePath != null);
                } catch (Exception exc) {
                    if (throwExcOnErr) {
                        throw exc;
                    }
                } finally {
                    // Cleared even when Close throws, so a failed close never leaves the old
                    // reader in place for the next source.
                    m_xmlSource = null;
                }
            }
        }

        private void L_Init () {

            m_isRunning = false;
            m_sourceModified = false;
            m_sourceFilePath = null;
            m_execEnv = new CXExecEnvironment ();
            m_instrStack = new Stack<CXGenInstruction> ();
        }

        /// <summary>
        /// True, iff Runs() is in process
        /// </summary>
        public bool IsRunning {
            get { return m_isRunning; }
        }

        /// <summary>
        /// True, if source was modified by Run ()
        /// </summary>
        public bool IsSourceModified {
            get { return m_sourceModified; }
        }

        public string SourcePath {
            get { return m_sourceFilePath; }
        }

        /// <summary>
        /// Execution environment (variables and values employed in instruction processing)
        /// </summary>
        public CXExecEnvironment ExecutionEnvironment {
            get { return m_execEnv; }
        }

        /// <summary>
        /// Opens given file as source for XML Reader
        /// </summary>
        /// <param name="aFilePath">name of file to open</param>
        public void SetXMLSource (string aFilePath) {
            // Closing the previous source with throwExcOnErr true means a failed close also ends
            // up wrapped in the StnException below, and the old reader is cleared either way.
            try {
                CloseSource (true);
                m_sourceFilePath = aFilePath;
                m_xmlSource = new CXXmlReader (aFilePath, m_instrFact.NamespaceURI);
            } catch (Exception e) {
                string xMessage = CXResMan.RM.GetString ("msgTransfProcErrXMLSource");
                throw new StnException (xMessage, e);
            }
        }

        /// <summary>
        /// Opens stream as source for XML Reader
        /// </summary>
        /// <param name="aMemStream">stream to open</param>
        public void SetXMLSource (MemoryStream aMemStream) {
            try {
                CloseSource (true);
                // A null path marks a stream source, which later makes CloseSource pass false.
                m_sourceFilePath = null;
                m_xmlSource = new CXXmlReader (aMemStream, m_instrFact.NamespaceURI);
            } catch (Exception e) {
                string xMessage = CXResMan.RM.GetString ("msgTransfProcErrXMLSource");
                throw new StnException (xMessage, e);
            }
        }

        /// <summary>
        /// Validates meta instructions in XML source
        /// </summary>
        /// <exception cref="StnException">StnException</exception>
        public void Validate () {
            InnerValidate ();
        }

        /// <summary>
        /// Transforms XML Reader source into XML Writer output
        /// </summary>
        /// <returns>processed XML Writer output</returns>
        /// <exception cref="StnException">StnException</exception>
        public CXXmlWriter Run () {
            return InnerRun ();
        }

        /// <summary>
        /// Parses entire XML source to validate meta instructions, but does not process instructions
        /// </summary>
        private void InnerValidate () {

            // True only for the duration of the parse; the finally block resets it even when an
            // instruction throws.
            m_isRunning = true;

            CXCopyParser xCopyParser = null;

            try {
                // A null writer makes the copy parser write nothing, so validation only walks the
                // nodes and raises events.
                xCopyParser = new CXCopyParser (m_xmlSource.Reader, null);
                xCopyParser.NamespaceDetectedEvent += new CXNamespaceDetectedEventHandler (OnNamespaceDetectedValidate);
                // Elements, end elements and attributes in the factory's namespace raise the
                // event; all other nodes are only passed to the null writer.
                xCopyParser.StopOnNamespace = m_instrFact.NamespaceURI;
                xCopyParser.Parse ();
            } finally {
                xCopyParser.NamespaceDetectedEvent -= new CXNamespaceDetectedEventHandler (OnNamespaceDetectedValidate);
                m_isRunning = false;
            }
            // Reached only when the parse succeeds; rewinding lets Run parse the same source from
            // its beginning after validation.
            m_xmlSource.SetStreamToStart ();
        }

        /// <summary>
        /// Parses the XML source to generate output written into an XML writer and processes
        /// meta instructions.
        /// </summary>
        /// <returns>instance of CXXmlOutput with output</returns>
        /// <exception cref="StnException">StnException</exception>
        private CXXmlWriter InnerRun () {

            m_isRunning = true;
            // Reset for each run; OnNamespaceDetectedExec sets it as soon as any instruction node
            // is met, so a source without instructions reports unmodified.
            m_sourceModified = false;

            CXXmlWriter xXmlTarget = null;
            CXCopyParser xCopyParser = null;
            try {
                xXmlTarget = new CXXmlWriter ();
                // The parser writes into the new target's writer; an instruction may swap that
                // writer through the event arguments, and the parser keeps using whichever writer
                // comes back.
                xCopyParser = new CXCopyParser (m_xmlSource.Reader, xXmlTarget.Writer);
                xCopyParser.NamespaceDetectedEvent += new CXNamespaceDetectedEventHandler (OnNamespaceDetectedExec);
                xCopyParser.StopOnNamespace = m_instrFact.NamespaceURI;
                xCopyParser.Parse ();
                // Both streams are rewound so the caller reads the output from its start and the
                // source can be run or validated again.
                xXmlTarget.SetStreamToStart ();
                m_xmlSource.SetStreamToStart ();
            } catch (Exception exc) {
                // A failed run closes the partial output and reports the source as unmodified,
                // whatever instructions ran before the error.
                m_sourceModified = false;
                xXmlTarget.Close (true);
                throw exc;
            } finally {
                xCopyParser.NamespaceDetectedEvent -= new CXNamespaceDetectedEventHandler (OnNamespaceDetectedExec);
                m_isRunning = false;
            }
            return xXmlTarget;
        }

        /// <summary>
        /// Processes the beginning of an instruction including validation
        /// </summary>
        private void StartInstrProcessing (CXNamespaceDetectedEventArgs ea, bool onlyValidate) {

            // Captured before any instruction code runs, because Validate or Execute may move the
            // reader, after which IsEmptyElement would describe a different node.
            bool isEmptyInstructionElement = ea.Reader.IsEmptyElement;

            CXGenInstruction xInstr = GetInstructionFromReader (ea);
            try {
                // The empty-state check and parent registration happen before the push, so an
                // instruction that fails here is disposed locally; Close would never reach it.
                xInstr.CheckEmptyState (isEmptyInstructionElement);
                CXGenInstruction xParent = null;
                // The parent is the innermost instruction still open, or null for a top-level one.
                if (m_instrStack.Count > 0) {
                    xParent = m_instrStack.Peek ();
                }
                xInstr.RegisterAtParent (xParent);
            } catch (Exception e) {
                xInstr.L_Dispose ();
                throw e;
            }
            m_instrStack.Push (xInstr);

            if (onlyValidate) {
                // The instruction receives the current IsOnOriNode and returns the new one; false
                // tells the copy parser that the reader has left the instruction element and that
                // it must handle the node the reader now stands on.
                ea.IsOnOriNode = xInstr.Validate (m_execEnv, ea.IsOnOriNode, ea.Reader);
            } else {
                xInstr.Execute (m_execEnv, ea);
            }

            // A self-closing element never produces an EndElement node, so its end processing runs
            // here right after the start.
            if (isEmptyInstructionElement) {
                if (onlyValidate) {
                    ea.IsOnOriNode = xInstr.EndValidate (ea.IsOnOriNode, ea.Reader);
                } else {
                    xInstr.EndExecute (m_execEnv, ea);
                }
            }

            //empty element or error while execution?
            if (isEmptyInstructionElement || (ea.IsOnOriNode == false)) {
                // Popped here rather than in EndInstrProcessing: an empty element has no end tag,
                // and once IsOnOriNode is false the copy parser continues from the reader's new
                // position, so the stack must not wait for this element's end tag.
                m_instrStack.Pop ();
                xInstr.L_Dispose ();
            }
        }

        /// <summary>
        /// Processes the end of an instruction
        /// </summary>
        private void EndInstrProcessing (CXNamespaceDetectedEventArgs ea, bool onlyValidate) {
            // Peek on an empty stack throws InvalidOperationException, so an end element in the
            // instruction namespace with no open instruction fails here.
            CXGenInstruction xInstr = m_instrStack.Peek ();
            // Every end element must close the innermost open instruction; a closing tag named A
            // while the top instruction's type name is B throws, with both names formatted into
            // the resource message.
            if (ea.Reader.LocalName != xInstr.InstructionTypeName) {
                String xMessage = CXResMan.RM.GetString ("msgProcInstrExecSyncError");
                xMessage = String.Format (xMessage, ea.Reader.LocalName, xInstr.InstructionTypeName);
                throw new CXStnException (xMessage);
            }

            if (onlyValidate) {
                ea.IsOnOriNode = xInstr.EndValidate (ea.IsOnOriNode, ea.Reader);
            } else {
                xInstr.EndExecute (m_execEnv, ea);
            }

            m_instrStack.Pop ();
            xInstr.L_Dispose ();
        }

        /// <summary>
        /// Gets instruction instance from reader cursor position
        /// </summary>
        private CXGenInstruction GetInstructionFromReader (CXNamespaceDetectedEventArgs ea) {
            CXGenInstruction instruction = null;

            string xInstrName = ea.Reader.LocalName;

            bool isEmptyInstructionElement = ea.Reader.IsEmptyElement;
            // The factory receives the local name plus only the unprefixed attributes and those in
            // its own namespace.
            Dictionary<string, string> xPureAttributes = GetAttributes (ea.Reader);
            instruction = m_instrFact.GetNewInstruction (xInstrName, xPureAttributes);

            // A null result means the factory does not know the name; the error appends the
            // permitted names separated by commas, so two names A and B give "A, B" after the
            // resource text.
            if (instruction == null) {
                String xMsg = CXResMan.RM.GetString ("msgProcInstrTypeNameError");
                xMsg = String.Format (xMsg, xInstrName);
                String[] xValuesStr = m_instrFact.GetPermittedInstructionNames ();
                StringBuilder xSB = new StringBuilder (); ;
                xSB.Append (xMsg);
                xSB.Append ("\n\n");
                xSB.Append (CXResMan.RM.GetString ("msgProcInstrValsPermitted"));
                for (int i = 0; i < xValuesStr.Length; i++) {
                    if (i > 0) {
                        xSB.Append (", ");
                    }
                    xSB.Append (xValuesStr[i]);
                }
                xMsg = xSB.ToString ();
                throw new CXStnException (xMsg);
            }
            return instruction;
        }

        /// <summary>
        /// Pulls non-namespace attributes from reader cursor position into dictionary
        /// </summary>
        /// <param name="aReader">reader at position</param>
        private Dictionary<string, string> GetAttributes (XmlReader aReader) {

            Dictionary<string, string> xAttrs = new Dictionary<string, string> ();
            int xAttrCnt = aReader.AttributeCount;
            if (xAttrCnt > 0) {
                for (int i = 0; i < xAttrCnt; i++) {
                    aReader.MoveToAttribute (i);
                    // Namespace declarations drop out because xmlns attributes carry their own
                    // reserved namespace URI, not an empty one. Keys are local names, so an
                    // unprefixed attribute and an instruction-namespace attribute sharing a local
                    // name make Add throw ArgumentException.
                    if ((String.IsNullOrEmpty (aReader.NamespaceURI))
                      || (aReader.NamespaceURI == m_instrFact.NamespaceURI)) {
                        xAttrs.Add (aReader.LocalName, aReader.Value);
                    }
                }
                //always move back to element after traversing attributes
                aReader.MoveToElement ();
            }
            return xAttrs;
        }

        /// <summary>
        /// Attribute nodes in the instruction namespace are ignored because GetAttributes already
        /// collected them when their element started, before the parser visits them.
        /// </summary>
        private void OnNamespaceDetectedValidate (object sender, CXNamespaceDetectedEventArgs ea) {
            switch (ea.Reader.NodeType) {
                case XmlNodeType.Element:
                    StartInstrProcessing (ea, true);
                    break;
                case XmlNodeType.EndElement:
                    EndInstrProcessing (ea, true);
                    break;
                case XmlNodeType.Attribute:
                    break;
            }
        }

        /// <summary>
        /// Works like the validation handler with onlyValidate false, but every instruction node,
        /// attributes included, marks the source as modified.
        /// </summary>
        private void OnNamespaceDetectedExec (object sender, CXNamespaceDetectedEventArgs ea) {
            //make a best guess whether entire source is changed
            m_sourceModified = true;

            switch (ea.Reader.NodeType) {
                case XmlNodeType.Element:
                    StartInstrProcessing (ea, false);
                    break;
                case XmlNodeType.EndElement:
                    EndInstrProcessing (ea, false);
                    break;
                case XmlNodeType.Attribute:
                    break;
            }

            if (m_sourceModified == false) {
                m_sourceModified = true;
            }
        }

        #region fields

        private string m_sourceFilePath;
        private CXXmlReader m_xmlSource;
        private CXInstructionFactory m_instrFact;
        private CXExecEnvironment m_execEnv;
        private bool m_isRunning;
        private bool m_sourceModified;

        /// <summary>
        /// Open instructions, innermost on top; a start element pushes, and its end element or an
        /// early finish pops.
        /// </summary>
        private Stack<CXGenInstruction> m_instrStack;

        #endregion
    }
}
