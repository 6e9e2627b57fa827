/*
 * Turns a query definition into a result evaluated over an XML data document. The base class first
 * parses the query component and fills its variables. The filled text is then checked against the
 * query schema. If it passes, it goes through the pre-processing instructions and the content of
 * its xpath element becomes the expression; if not, the filled text itself is used as the
 * expression. Every failure is recorded as a single QueryException, which is thrown only after the
 * nested finally blocks have closed their streams and processors.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;

using Valrozo.CYREZA;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.XML;
using Valrozo.CYREZA.XML.PI;
using Valrozo.Model;
using Valrozo.Model.Text;
using Valrozo.Ctls.DesPage.Query;

namespace Valrozo.Model.Query
{
    /// <summary>
    /// Adds no state of its own; the variable-text tree comes from the base constructor, which
    /// parses the component before this constructor's body runs.
    /// </summary>
    public class QueryProcessor : GenVarTextProcessor
    {
        private const string STN_XPATH_ELEMENT_NAME = "xpath";

        /// <summary>
        /// Used twice: as the namespace the source is validated against, and as the namespace an
        /// element must carry to be read as the xpath element.
        /// </summary>
        internal static string STN_CX_XPQUERY_NAMESPACE = "http://www.croadx.com/XP/XPQuery.xsd";

        //---------------------------------------------------------------

        public QueryProcessor(XPathDefFile anXPathDefComp) : base(anXPathDefComp)
        {
            // The base constructor has already built the control definitions by this point, and
            // L_Init does no further work.
            L_Init(anXPathDefComp);
        }

        /// <summary>
        /// Only delegates, so disposal releases the base class's root and build stack and nothing
        /// else.
        /// </summary>
        public override void L_Dispose()
        {
            base.L_Dispose();
        }

        private void L_Init(XPathDefFile anXPathDefComp)
        { }

        //---------------------------------------------------------------

        public object DoProcessing(XmlDocument anXmlDataDoc)
        {
            return this.IntDoProcessing(anXmlDataDoc);
        }

        //---------------------------------------------------------------

        private object IntDoProcessing(XmlDocument anXmlDataDoc)
        {
            object retVal = null;

            // Substitution comes first so the FilledVarText read next holds the values; with no
            // variables the call is skipped.
            if (HasVariables) ReplaceVariables();

            // -- extract xpath expression from the query
            QueryException qryExcp = null;
            string xpExpr = VarTextRoot.FilledVarText;
            // The outer handler catches validation errors other than the format error that
            // ValidateSource absorbs, and failures while building a nested exception; its message
            // replaces any exception already recorded.
            try
            {
                // -- validate the query source
                bool validated = ValidateSource(xpExpr, STN_CX_XPQUERY_NAMESPACE);
                // When validation reports a format error this block is skipped, and xpExpr keeps
                // the whole filled text, which is then handed to the XPath processor as the
                // expression itself.
                if (validated)
                {
                    MemoryStream memStream = null;
                    try
                    {
                        // Pre-processing may return a different stream and close the one passed
                        // in, so memStream is reassigned and the finally closes whichever stream
                        // is current; false means a text without a processing source comes back
                        // unchanged instead of failing.
                        memStream = CXIOUtils.GetUTF8MemoryStream(xpExpr);

                        // -- get xpath expression from the query file
                        memStream = HandlePreProcessing(memStream, false);
                        // Retrieval and preparation failures get different message IDs so the
                        // message shows which step failed; neither is thrown here, only recorded.
                        try
                        { xpExpr = this.GetXPathExpression(memStream); }
                        catch (Exception e)
                        { qryExcp = GetQueryException("msgQueryXPExprRetrieveErr", e); }
                    }
                    catch (Exception e)
                    { qryExcp = GetQueryException("msgQueryPrepareError", e); }
                    finally
                    {
                        if (memStream != null) memStream.Close();
                    }
                }

                if (qryExcp == null)
                {
                    // Reached when no xpath element was found (GetXPathExpression then returns an
                    // empty string), when the element held only whitespace, or when the filled
                    // text itself is empty.
                    if (String.IsNullOrEmpty(xpExpr))
                    {
                        // -- internal error - unexpected state
                        string errMsg = CXResMan.RM.GetString("msgQueryXPExprEmptyErr");
                        CXStnException stnExcp = new CXStnException(errMsg);
                        qryExcp = GetQueryException("msgQueryXPExprRetrieveErr", stnExcp);
                    }
                    else
                    {
                        // -- produce the data item
                        XPathProcessor xpProc = null;
                        // The expression is evaluated with the prefix "cx" paired with the
                        // data-schema namespace constant; the processor is closed in every case.
                        try
                        {
                            // -- get processor
                            xpProc
                                = new XPathProcessor(anXmlDataDoc, "cx",
                                    SchemaFile.STN_CXDATANAMESPACE, xpExpr);

                            // -- process
                            xpProc.Perform();

                            // -- return the item
                            retVal = xpProc.GetResultAsObject();
                        }
                        catch (Exception e)
                        {
                            // A failure here leaves retVal null, but the recorded exception is
                            // thrown before retVal is returned.
                            qryExcp = GetQueryException("msgXPathProcessingErr", e);
                        }
                        finally
                        { if (xpProc != null) xpProc.Close(); }
                    }
                }
            }
            catch (Exception e)
            { qryExcp = GetQueryException("msgQueryValidationError", e); }

            // -- finally, throw exception if there is one
            if (qryExcp != null) throw qryExcp;

            // Reached only when no exception was recorded; the object is whatever the XPath
            // processor produced.
            return retVal;
        }

        //---------------------------------------------------------------

        private bool ValidateSource(string aSourceText, string aNamespace)
        {
            bool validated = false;

            CXXmlReader xmlReader = null;
            MemoryStream tgtStream = null;
            // Constructing the reader with the namespace is the whole check: if it returns,
            // validated becomes true; a CXXmlValXmlFmtException leaves it false; any other
            // exception escapes to the caller.
            try
            {
                tgtStream = CXIOUtils.GetUTF8MemoryStream(aSourceText);

                xmlReader = new CXXmlReader(tgtStream, aNamespace);

                validated = true;
            }
            catch (CXXmlValXmlFmtException e)
            { CXWAUtil.L_Ignore(e); }
            finally
            {
                // The reader is closed before the memory stream it reads from.
                if (xmlReader != null) xmlReader.Close(false);
                if (tgtStream != null) tgtStream.Close();
            }

            return validated;
        }

        //---------------------------------------------------------------

        private string GetXPathExpression(MemoryStream aMemStream)
        {
            // Starts empty so a text without an xpath element yields an empty string rather than
            // null.
            string retString = "";

            CXXmlReader reader = null;
            try
            {
                reader = new CXXmlReader(aMemStream, null);

                // -- traverse the xml - get the xpath node, and process its [text] value(s)
                XmlReader r = reader.Reader;
                StringBuilder sb = null;
                // Text is gathered only after an opening xpath element in the query namespace, and
                // reading stops at the first matching closing element; a second opening element
                // restarts the buffer. Only Text nodes are appended, and text outside the element
                // is ignored. For example, an xpath element holding " //cx:a " yields "//cx:a"
                // after the trim.
                while (r.Read())
                {
                    if (r.NodeType == XmlNodeType.Element)
                    {
                        if ((r.NamespaceURI == QueryProcessor.STN_CX_XPQUERY_NAMESPACE)
                            && (r.LocalName == STN_XPATH_ELEMENT_NAME))
                        {
                            // -- begin scan
                            sb = new StringBuilder();
                        }
                    }
                    else if (r.NodeType == XmlNodeType.EndElement)
                    {
                        if ((r.NamespaceURI == QueryProcessor.STN_CX_XPQUERY_NAMESPACE)
                            && (r.LocalName == STN_XPATH_ELEMENT_NAME))
                        {
                            // -- end scan
                            break;
                        }
                    }
                    else if (r.NodeType == XmlNodeType.Text)
                    {
                        if (sb != null) sb.Append(r.Value);
                    }
                }
                if (sb != null) retString = sb.ToString();

                retString = retString.Trim();
            }
            finally
            {
                if (reader != null) reader.Close(false);
            }

            return retString;
        }

        //---------------------------------------------------------------

        private QueryException GetQueryException(string aMessageID, Exception e)
        {
            // The message is built as resource text, a blank line, then e.Message. If e has an
            // inner exception with a message, a blank line and that message follow and no help
            // topic is set. Otherwise a CXStnException with a non-null Explanation adds ":\n", the
            // explanation, and its help topic.
            StringBuilder sb = new StringBuilder(); // -- explanation construction
            sb.Append(CXResMan.RM.GetString(aMessageID));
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

            // Only the built text and the help topic are carried over; the second argument is
            // passed as null.
            QueryException newException
                = new QueryException(message, null, helpTopic);
            return newException;
        }
    }
}
