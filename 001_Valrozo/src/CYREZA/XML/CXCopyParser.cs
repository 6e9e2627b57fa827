using System;
using System.Xml;

namespace Valrozo.CYREZA.XML {
    /// <summary>
    /// Copy parser that steps down from one XmlReader to another
    /// </summary>
    public class CXCopyParser {

        /// <summary>
        /// Creates a copy parser with stream reader and optional stream writer
        /// </summary>
        public CXCopyParser (XmlReader anXmlReader, XmlWriter anXmlWriter) {
            if (anXmlReader == null) {
                throw new ArgumentNullException ("anXmlReader");
            }
            L_Init (anXmlReader, anXmlWriter);
        }

        private void L_Init (XmlReader anXmlReader, XmlWriter anXmlWriter) {
            m_stopOnNamespace = null;
            m_reader = anXmlReader;
            Writer = anXmlWriter;
            m_skipWhitespace = false;
        }

        #region properties

        /// <summary>
        /// Readonly property to retrieve XmlReader instance passed with constructor
        /// </summary>
        public XmlReader Reader {
            get { return m_reader; }
        }

        /// <summary>
        /// Property to retrieve or set XmlWriter instance
        /// </summary>
        public XmlWriter Writer {
            get { return m_writer; }
            set {
                if (m_writer != value) {
                    m_writer = value;
                    if (m_writer != null) {
                        // Writers built without settings count as non-indenting, so source
                        // whitespace is then copied.
                        if (m_writer.Settings != null) {
                            m_writerHasIndent = m_writer.Settings.Indent;
                        } else {
                            m_writerHasIndent = false;
                        }
                    } else {
                        m_writerHasIndent = false;
                    }
                }
            }
        }

        /// <summary>
        /// Property to retrieve or set namespace at which to stop the parser
        /// </summary>
        public string StopOnNamespace {
            get { return m_stopOnNamespace; }
            set {
                if (m_stopOnNamespace != value) {
                    m_stopOnNamespace = value;
                    // The strip prefix is the namespace up to and including its last slash, e.g.
                    // "a/stn/pi" gives "a/stn/"; with no slash past index 0 it stays empty.
                    m_stripNamespace = "";
                    if (!string.IsNullOrEmpty (m_stopOnNamespace)) {
                        int i = m_stopOnNamespace.LastIndexOf ('/');
                        if (i > 0) {
                            m_stripNamespace = m_stopOnNamespace.Substring (0, i + 1);
                        }
                    }
                }
            }
        }

        #endregion

        #region public interface

        /// <summary>
        /// This event is raised if a StopOnNamespace was detected and allow to change 
        /// the output (XmlWriter) during execution.
        /// </summary>
        public event CXNamespaceDetectedEventHandler NamespaceDetectedEvent;

        /// <summary>
        /// Parsing process that causes raising of NamespaceDetecteEvents
        /// </summary>
        public void Parse () {

            // Each Read advances to the next node; attributes are handled inside HandleNextNode
            // for their element.
            while (m_reader.Read ()) {

                HandleNextNode (false);
            }
        }

        #endregion

        #region implementation

        /// <summary>
        /// Controls the parsing process.
        /// Copies nodes from XmlReader to XmlWriter. 
        /// Indicates stop on given StopOnNamespace.
        /// Is called recursively for non-empty element to handle node attributes.
        /// </summary>
        /// <param name="doSkipWrite">indicates whether writing of nodes into XmlWriter should be skipped.</param>
        private void HandleNextNode (bool doSkipWrite) {
            bool xDoSkipWrite = doSkipWrite;
            bool isOnOriNode = true;
            CXNamespaceDetectedEventArgs xNSDetArgs = null;
            switch (m_reader.NodeType) {
                case XmlNodeType.Element:
                    // Elements in the stop namespace are never copied; the handler may swap the
                    // writer and the whitespace mode.
                    if (((!string.IsNullOrEmpty (m_stopOnNamespace)) && (m_stopOnNamespace == m_reader.NamespaceURI))) {
                        //check whether to stop
                        xNSDetArgs = FireNamespaceDetected ();
                        isOnOriNode = xNSDetArgs.IsOnOriNode;
                        xDoSkipWrite = true;
                        this.Writer = xNSDetArgs.Writer;
                        m_skipWhitespace = xNSDetArgs.SkipWhitespace;
                    }
                    if (isOnOriNode) {
                        if ((xDoSkipWrite == false) && (m_writer != null)) {
                            m_writer.WriteStartElement (m_reader.Prefix, m_reader.LocalName, m_reader.NamespaceURI);
                        }
                        // Read before walking attributes, since MoveToAttribute changes what the
                        // reader reports.
                        bool isEmptyElement = m_reader.IsEmptyElement;
                        int xAttCnt = m_reader.AttributeCount;
                        if (xAttCnt > 0) {
                            for (int i = 0; i < xAttCnt; i++) {
                                m_reader.MoveToAttribute (i);
                                HandleNextNode (xDoSkipWrite);
                            }
                            // The reader must return to the element, otherwise the next Read
                            // starts from an attribute.
                            m_reader.MoveToElement ();
                        }
                        // Non-empty elements are closed later by their EndElement node; empty ones
                        // must be closed here.
                        if (((xDoSkipWrite == false) && (m_writer != null)) && isEmptyElement) {
                            m_writer.WriteEndElement ();
                        }
                    }
                    break;
                case XmlNodeType.EndElement:
                    if (((!string.IsNullOrEmpty (m_stopOnNamespace)) && (m_stopOnNamespace == m_reader.NamespaceURI))) {
                        //check whether to stop
                        xNSDetArgs = FireNamespaceDetected ();
                        isOnOriNode = xNSDetArgs.IsOnOriNode;
                        xDoSkipWrite = true;
                        this.Writer = xNSDetArgs.Writer;
                        m_skipWhitespace = xNSDetArgs.SkipWhitespace;
                    }
                    if ((xDoSkipWrite == false) && (m_writer != null)) {
                        m_writer.WriteEndElement ();
                    }
                    break;
                case XmlNodeType.Attribute:

                    //STN attributes (xmlns:stn=namespace/stn/xxx/... don't belong to the source - strip them)
                    if ((m_reader.Prefix != "xmlns") || (m_stripNamespace == null) || (!m_reader.Value.StartsWith (m_stripNamespace))) {

                        if (((!string.IsNullOrEmpty (m_stopOnNamespace)) && (m_stopOnNamespace == m_reader.NamespaceURI))) {
                            //check whether to stop
                            xNSDetArgs = FireNamespaceDetected ();
                            isOnOriNode = xNSDetArgs.IsOnOriNode;
                            xDoSkipWrite = true;
                            this.Writer = xNSDetArgs.Writer;
                            m_skipWhitespace = xNSDetArgs.SkipWhitespace;
                        }
                        if ((xDoSkipWrite == false) && (m_writer != null)) {
                            m_writer.WriteAttributeString (m_reader.Prefix, m_reader.LocalName, m_reader.NamespaceURI, m_reader.Value);
                        }
                    }
                    break;
                case XmlNodeType.Text:
                    if (m_writer != null) {
                        m_writer.WriteString (m_reader.Value);
                    }
                    break;
                case XmlNodeType.CDATA:
                    if (m_writer != null) {
                        m_writer.WriteCData (m_reader.Value);
                    }
                    break;
                case XmlNodeType.ProcessingInstruction:
                    if (m_writer != null) {
                        m_writer.WriteProcessingInstruction (m_reader.Name, m_reader.Value);
                    }
                    break;
                case XmlNodeType.Comment:
                    if (m_writer != null) {
                        m_writer.WriteComment (m_reader.Value);
                    }
                    break;
                case XmlNodeType.Whitespace:
                    // With an indenting writer the writer formats itself, so copying source
                    // whitespace would double it.
                    if ((m_writer != null) && (m_skipWhitespace == false) && (m_writerHasIndent == false)) {
                        m_writer.WriteWhitespace(m_reader.Value);
                    }
                    break;
                case XmlNodeType.SignificantWhitespace:
                    if (m_writer != null) {
                        m_writer.WriteWhitespace (m_reader.Value);
                    }
                    break;
                case XmlNodeType.XmlDeclaration:
                    if ((m_writer != null) && (m_writer.Settings != null) && (m_writer.Settings.OmitXmlDeclaration)) {
                        m_writer.WriteProcessingInstruction ("xml", "version=\"1.0\" encoding=\"utf-8\"");
                    }
                    break;
                case XmlNodeType.Document:
                    break;
                case XmlNodeType.DocumentFragment:
                    break;
                case XmlNodeType.DocumentType:
                    if (m_writer != null) {
                        string xPubURL = null;
                        string xSysURL = null;
                        string xSubset = null;
                        if (m_reader.HasAttributes) {
                            xPubURL = m_reader.GetAttribute ("PUBLIC");
                            xSysURL = m_reader.GetAttribute ("SYSTEM");
                        }
                        if (!string.IsNullOrEmpty (m_reader.Name)) {
                            xSubset = m_reader.Value;
                        }
                        m_writer.WriteDocType (m_reader.Name, xPubURL, xSysURL, xSubset);
                    }
                    break;
                case XmlNodeType.Entity:
                    break;
                case XmlNodeType.EntityReference:
                    if (m_writer != null) {
                        m_writer.WriteEntityRef (m_reader.Name);
                    }
                    break;
                case XmlNodeType.EndEntity:
                    break;
                case XmlNodeType.Notation:
                    break;
                case XmlNodeType.None:
                    break;
            }
            // A handler that leaves the original node has moved the reader, so the node now under
            // the reader is handled in turn without another Read.
            if (isOnOriNode == false) {
                HandleNextNode (false);
            }
        }

        /// <summary>
        /// Raises NamespaceDetectedEvents w/ local XmlReader and XmlWriter instance. 
        /// </summary>
        protected CXNamespaceDetectedEventArgs FireNamespaceDetected () {
            // The arguments start with the current writer and whitespace flag, so a handler that
            // changes nothing leaves both as they are.
            CXNamespaceDetectedEventArgs xNSDetArgs = new CXNamespaceDetectedEventArgs (m_reader, m_writer, m_skipWhitespace);
            OnNamespaceDetectedEvent (xNSDetArgs);
            return xNSDetArgs;
        }

        #endregion

        #region fields

        private XmlReader m_reader;
        private XmlWriter m_writer;
        private bool m_writerHasIndent;
        private string m_stopOnNamespace;
        private string m_stripNamespace;

        private bool m_skipWhitespace;

        #endregion

        #region event handling

        private void OnNamespaceDetectedEvent (CXNamespaceDetectedEventArgs e) {

            // Copy to a temporary variable to be thread-safe.
            CXNamespaceDetectedEventHandler temp = NamespaceDetectedEvent;
            if (temp != null) {
                temp (this, e);
            }
        }
        #endregion
    }

    //***************************************************************

    /// <summary>
    /// Event arguments for CXNamespaceDetectedEvents that contain the reader instance that 
    /// must be moved to next sibling node element and the writer instance to be used during
    /// a copy parsing process.
    /// </summary>
    public class CXNamespaceDetectedEventArgs : EventArgs {
        /// <summary>
        /// Creates an instance of NamespaceDetectedEventArgs
        /// </summary>
        /// <param name="aReader">reader instance with pointer at node that raised the event</param>
        /// <param name="aWriter">current writer instance</param>
        public CXNamespaceDetectedEventArgs (XmlReader aReader, XmlWriter aWriter, bool skipWhitespace) {

            m_reader = aReader;
            m_writer = aWriter;
            m_isOnOriNode = true;
            m_skipWhitespace = skipWhitespace;
        }

        #region properties

        /// <summary>
        /// Retrieves XmlReader instance
        /// </summary>
        public XmlReader Reader {
            get { return m_reader; }
        }

        /// <summary>
        /// Reader/writes XmlWriter instance
        /// </summary>
        public XmlWriter Writer {
            get { return m_writer; }
            set { m_writer = value; }
        }

        public bool IsOnOriNode {
            get {
                return m_isOnOriNode;
            }
            set {
                m_isOnOriNode = value;
            }
        }

        /// <summary>
        /// True, if whitespace (data defined as whitespace) are not written if an XML 
        /// Flat state stream writer (CXXflsWriter) is set.
        /// Fixates shift bytes (data defined as whitespace) in such streams.
        /// 
        /// Note: Only valid if flag is set before an instruction setting an XmlWriter 
        /// instance follows. This must not be the next node.
        /// </summary>
        public bool SkipWhitespace {
            get {
                return m_skipWhitespace;
            }
            set {
                m_skipWhitespace = value;
            }
        }
        #endregion

        #region fields

        private XmlReader m_reader;
        private XmlWriter m_writer;
        private bool m_skipWhitespace;
        private bool m_isOnOriNode;
        #endregion
    }
}
