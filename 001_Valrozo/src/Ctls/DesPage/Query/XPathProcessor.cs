/*
 * Evaluates one XPath expression against an XmlDocument, with a single namespace prefix bound for
 * it, and keeps the typed result. Callers set the document, namespace and expression through the
 * constructor, XmlDocument and SetNamespace, then call Perform. They then read the property that
 * matches the returned type, or use GetResultAsObject. Every Perform clears all earlier results
 * first, so only the field for the latest type holds data. Close drops the document and the node
 * list, and Perform throws afterwards until a document is set again.
 */
using System;
using System.Xml;
using System.Xml.XPath;

using Valrozo.Exc;

namespace Valrozo.Ctls.DesPage.Query
{
    /// <summary>
    /// Summary description for XPathProcessor.
    /// </summary>
    public class XPathProcessor
    {
        #region Variables
        private XmlDocument m_xmlDocument;
        private string m_namespacePrefix;
        private string m_namespaceName;
        private string m_xpathExpression;
        /// <summary>
        /// Before any Perform this holds NodeSet, the enum's zero value, so GetResultAsObject then
        /// returns the still-null node list.
        /// </summary>
        private XPathResultType m_xpathResultType;
        private XmlNodeList m_nodelistResult;
        private bool m_booleanResult;
        private double m_numberResult;
        private string m_stringResult;
        #endregion

        #region Construction
        public XPathProcessor(XmlDocument anXmlDocument
                            , string aNamespacePrefix, string aNamespaceName
                            , string anXPathExpression)
        {
            m_xmlDocument = anXmlDocument;
            m_namespacePrefix = aNamespacePrefix;
            m_namespaceName = aNamespaceName;
            m_xpathExpression = anXPathExpression;
        }
        #endregion

        #region Anwendung
        public XmlDocument XmlDocument
        {
            get
            {
                return m_xmlDocument;
            }
            set
            {
                m_xmlDocument = value;
            }
        }

        public void SetNamespace(string aNamespacePrefix, string aNamespaceName)
        {
            m_namespacePrefix = aNamespacePrefix;
            m_namespaceName = aNamespaceName;
        }

        public string XPathExpression
        {
            get
            {
                return m_xpathExpression;
            }
        }

        /// <summary>
        /// Checks that a document and an expression are present. Errors from compiling the
        /// expression, or a null prefix or namespace name given to AddNamespace, propagate to the
        /// caller.
        /// </summary>
        public XPathResultType Perform()
        {
            if (m_xmlDocument == null) {
                throw new StnException("No XmlDocument");
            }
            if (string.IsNullOrEmpty(m_xpathExpression)) {
                throw new StnException("No XPathExpression");
            }
            return PerformXPathExpression();
        }

        public XmlNodeList NodeListResult
        {
            get
            {
                return m_nodelistResult;
            }
        }

        public bool BooleanResult
        {
            get
            {
                return m_booleanResult;
            }
        }

        public double NumberResult
        {
            get
            {
                return m_numberResult;
            }
        }

        public string StringResult
        {
            get
            {
                return m_stringResult;
            }
        }

        /// <summary>
        /// Returns the field chosen by the last result type, with bool and double values boxed, and
        /// returns null for Unknown.
        /// </summary>
        public Object GetResultAsObject()
        {
            object result = null;
            switch (m_xpathResultType) {
                case XPathResultType.NodeSet:
                    result = m_nodelistResult;
                    break;
                case XPathResultType.Boolean:
                    result = m_booleanResult;
                    break;
                case XPathResultType.Number:
                    result = m_numberResult;
                    break;
                case XPathResultType.String:
                    result = m_stringResult;
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Leaves the scalar results and the result type in place, so GetResultAsObject still works
        /// for non-node-set results.
        /// </summary>
        public void Close()
        {
            m_xmlDocument = null;
            m_nodelistResult = null;
        }
        #endregion

        #region Ausfuehrung
        /// <summary>
        /// Compiles the expression once to learn its return type, then evaluates by kind. Node sets
        /// go through SelectNodes with the namespace manager and yield an XmlNodeList. Other kinds
        /// attach the manager with SetContext and cast Evaluate's boxed result. For example,
        /// count(//p:item) returns Number, which fills m_numberResult.
        /// </summary>
        private XPathResultType PerformXPathExpression()
        {
            m_nodelistResult = null;
            m_booleanResult = false;
            m_numberResult = 0;
            m_stringResult = null;
            XmlNamespaceManager nsmgr =
                new XmlNamespaceManager(m_xmlDocument.NameTable);
            nsmgr.AddNamespace(m_namespacePrefix, m_namespaceName);

            XPathNavigator nav = m_xmlDocument.CreateNavigator();
            System.Xml.XPath.XPathExpression expr = nav.Compile(m_xpathExpression);
            switch (expr.ReturnType) {
                case System.Xml.XPath.XPathResultType.NodeSet:
                    m_nodelistResult =
                        m_xmlDocument.SelectNodes(m_xpathExpression, nsmgr);
                    m_xpathResultType = XPathResultType.NodeSet;
                    break;
                case System.Xml.XPath.XPathResultType.Boolean:
                    expr.SetContext(nsmgr);
                    m_booleanResult = (bool)nav.Evaluate(expr);
                    m_xpathResultType = XPathResultType.Boolean;
                    break;
                case System.Xml.XPath.XPathResultType.Number:
                    expr.SetContext(nsmgr);
                    m_numberResult = (double)nav.Evaluate(expr);
                    m_xpathResultType = XPathResultType.Number;
                    break;
                case System.Xml.XPath.XPathResultType.String:
                    expr.SetContext(nsmgr);
                    m_stringResult = (string)nav.Evaluate(expr);
                    m_xpathResultType = XPathResultType.String;
                    break;
                // Any other return type leaves every result cleared and reports Unknown.
                default:
                    m_xpathResultType = XPathResultType.Unknown;
                    break;
            }
            return m_xpathResultType;
        }
        #endregion

        #region Types
        /// <summary>
        /// A separate set of result kinds that PerformXPathExpression maps case by case from the
        /// framework's XPathResultType, rather than casting.
        /// </summary>
        public enum XPathResultType
        {
            NodeSet = 0,
            Boolean = 1,
            Number = 2,
            String = 3,
            Unknown = 4,
        }
        #endregion
    }
}
