/*
 * Loads XML files into an XmlDocument, optionally validating them against a schema, and validates
 * documents already in memory. Both paths read through a schema-validating XmlReader whose event
 * handler collects numbered messages, keeping the first five in full and counting the rest. Each
 * path throws an XmlLoadException with the collected text if any message was recorded or an
 * exception occurred. Instance loading keeps its error state in fields and stores the document
 * only when no error was recorded. The static Validate path uses static fields that InnerValidate
 * resets at the start of each call and clears at its end.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Text;
using System.Text.RegularExpressions;

using Valrozo.TypeLib.XML.Exc;
using Valrozo.CYREZA;

namespace Valrozo.TypeLib.XML {
   public class XMLData {
      /// <summary>
      /// Number of validation messages kept in full; later ones are only counted, with "..."
      /// appended once.
      /// </summary>
      private static int MAX_DATA_LOAD_ERROR_CNT = 5;

      /// <summary>
      /// Error state for the static validation path, reset at the start of each InnerValidate and
      /// set to null when it finishes.
      /// </summary>
      private static int sm_dataReadErrorCnt;
      private static StringBuilder sm_dataReadErrors;

      private XmlDocument xmlData;
      private int dataLoadErrorCnt;
      private StringBuilder dataLoadErrors;

      public XMLData() {
         dataLoadErrorCnt = 0;
         dataLoadErrors = new StringBuilder();
      }

      public XMLData(String aDataFileUri, XMLSchema aSchema) :
         this() {
         // A null XMLSchema wrapper loads the file without validation.
         if (aSchema != null) setDataFromFile(aDataFileUri, aSchema.XmlSchema);
         else setDataFromFile(aDataFileUri, null);
      }

      public XMLData(String aDataFileUri, XmlSchema aSchema) : this() {
         setDataFromFile(aDataFileUri, aSchema);
      }

      /// <summary>
      /// Releases the document and the error buffer only if a document is held; after a failed load
      /// xmlData is already null and nothing changes.
      /// </summary>
      internal void L_Dispose() {
         if (xmlData != null) {
            xmlData = null;
            dataLoadErrors = null;
         }
      }

      public static void Validate(XmlDocument anXmlDoc,
                                  XmlSchema anXmlSchema) {
         // Both arguments are required; a null for either raises an ArgumentException before any
         // error state is touched.
         if (anXmlDoc != null && anXmlSchema != null) {
            InnerValidate(anXmlDoc, anXmlSchema);
         } else {
            throw new ArgumentException("No XmlDocument or XmlSchema defined in Validate");
         }
      }

      private static void InnerValidate(XmlDocument anXmlDoc, XmlSchema anXmlSchema) {
         MemoryStream loadStream = null;
         XmlTextWriter writer = null;
         XmlReader reader = null;

         sm_dataReadErrorCnt = 0;
         sm_dataReadErrors = new StringBuilder();

         try {
            // We use our own stream instead of the one assigned to the XmlDocument
            // to be able to close it afterwards.
            loadStream = new MemoryStream();
            // The document is serialized to UTF-8 in memory and read back, because validation here
            // runs in the XmlReader rather than on the XmlDocument.
            writer = new XmlTextWriter(loadStream, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            anXmlDoc.WriteTo(writer);
            writer.Flush();
            // Rewinds after writing; without this the reader would start at the end of the stream.
            loadStream.Position = 0;

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas.Add(anXmlSchema);
            settings.ValidationEventHandler +=
              new ValidationEventHandler(SOnValEvent_dataRead);

            reader = XmlReader.Create(loadStream, settings);
            // Reading every node is what triggers the validation events; nothing else is done with
            // the reader.
            while (reader.Read()) {
            }
         } catch (Exception e) {
            // A read failure is appended after any validation messages already gathered and is
            // rethrown with the count so far.
            sm_dataReadErrors.Append(e.Message);
            sm_dataReadErrors.Append('\n');
            String errors = sm_dataReadErrors.ToString();
            sm_dataReadErrors = null;

            throw new XmlLoadException(CXResMan.RM.GetString("msgXmlDataLoadErrorsM"),
                                       errors, null, sm_dataReadErrorCnt);
         } finally {
            if (writer != null) {
               writer.Close();
            }
            if (reader != null) {
               reader.Close();
            }
            if (loadStream != null && loadStream.CanSeek) {
               loadStream.Close();
            }
         }
         String sErrors = sm_dataReadErrors.ToString();
         sm_dataReadErrors = null;
         // Validation messages alone don't stop the reading, so they are turned into one exception
         // here, after the streams are closed.
         if (sErrors.Length > 0)
            throw new XmlLoadException(CXResMan.RM.GetString("msgXmlDataLoadErrorsM"),
                                       sErrors, null, sm_dataReadErrorCnt);
      }

      private static void SOnValEvent_dataRead(Object sender,
                                               ValidationEventArgs e) {
         // For example, seven errors give entries numbered 1 to 5, then "...", and a count of 7.
         if (sm_dataReadErrorCnt < MAX_DATA_LOAD_ERROR_CNT) {
            sm_dataReadErrors.Append((sm_dataReadErrorCnt + 1).ToString());
            sm_dataReadErrors.Append(" - ");
            sm_dataReadErrors.Append(e.Message);
            sm_dataReadErrors.Append('\n');
         } else if (sm_dataReadErrorCnt == MAX_DATA_LOAD_ERROR_CNT)
            sm_dataReadErrors.Append("...");
         sm_dataReadErrorCnt++;
      }

      internal XmlDocument XmlData {
         get {
            return xmlData;
         }
      }

      private void setDataFromFile(String aFileUri, XmlSchema aSchema) {
         XmlDocument xmlDoc = null;
         XmlReader srcRdr = null;
         MemoryStream xsdCompatStr = null;
         dataLoadErrorCnt = 0;
         // Resets the per-instance error state, so each load reports only its own errors.
         dataLoadErrors.Length = 0;

         try {
            // Loading schema file, we assume that it always has the standard w3 schema
            // namespace. Internally, we rename this namespace to eliminate misinterpretation
            // by the standard class XmlSchemaSet used in XmlDocument.Load. If the Url contains
            // ".xsd" at the end, we assume a schema document and perform the string
            // manipulation trick. Otherwise, we just load the XML data. As the loaded
            // document is schema validated, this should be a warranty.
            if (aFileUri != null && aFileUri.Length > 0) {
               xmlDoc = new XmlDocument();
               XmlReaderSettings settings = null;
               // Without a schema the reader does no validation and the handler is never attached.
               if (aSchema != null) {
                  settings = new XmlReaderSettings();
                  settings.ValidationType = ValidationType.Schema;
                  settings.Schemas.Add(aSchema);
                  settings.ValidationEventHandler +=
                    new ValidationEventHandler(OnValEvent_dataRead);
               }

               // The suffix test is case-sensitive, so a name ending in ".XSD" takes the plain
               // path.
               if (aFileUri.EndsWith(".xsd")) {
                  StreamReader rdr = new StreamReader(aFileUri, Encoding.UTF8);
                  String xmlSchemaStr = rdr.ReadToEnd();
                  rdr.Close();
                  // Every occurrence of the W3C schema namespace text is replaced by the constant
                  // from XMLSchema. The result is then read from a UTF-8 memory stream instead of
                  // from the file.
                  xmlSchemaStr = xmlSchemaStr.
                     Replace("http://www.w3.org/2001/XMLSchema", XMLSchema.STN_XML_W3SCHEMANAMESPACE_REPL);
   
   
                  Int32 cbStr = Encoding.UTF8.GetByteCount(xmlSchemaStr);
                  Byte[] array = new Byte[cbStr];
                  array = Encoding.UTF8.GetBytes(xmlSchemaStr);
                  xsdCompatStr = new MemoryStream(array);
                  if (settings == null) srcRdr = XmlReader.Create(xsdCompatStr);
                  else  srcRdr = XmlReader.Create(xsdCompatStr, settings);
               } else {
                  if (settings == null) srcRdr = XmlReader.Create(aFileUri);
                  else   srcRdr = XmlReader.Create(aFileUri, settings);
               }

               // Validation events during Load go to OnValEvent_dataRead and don't abort loading;
               // only a thrown exception reaches the catch block.
               xmlDoc.Load(srcRdr);
               // Converts all new lines chars in XML data to Environment.NewLineChars
               // to be consist with .Net Framework 1.1. In 1.1 an XML loader had
               // automatically converted new lines (see
               // http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dnfx11/html/whatsnewf116.asp)
               // but in 2.0, XmlDocument does no such thing. The new Line character
               // is not allowed except in CDATA so new line cannot be used in XML
               // data for the searated MTF stuff.
               if (xmlDoc.DocumentElement.Name == "data") {
                  String xmlInnerData = xmlDoc.InnerXml;
                  // The \r\n sequence has to be skipped.
                  xmlInnerData =
                     Regex.Replace(xmlInnerData, @"(?<!\r)\n", Environment.NewLine);
                  xmlDoc.InnerXml = xmlInnerData;
               }
            }
         } catch (Exception e) {
            dataLoadErrors.Append(e.Message);
            dataLoadErrors.Append('\n');
            throw new XmlLoadException(CXResMan.RM.GetString("msgXmlDataLoadErrorsM"),
                                       dataLoadErrors.ToString(), null, dataLoadErrorCnt);
         } finally {
            // The document is kept only if no error text was recorded, including the exception
            // message appended in the catch block, so XmlData is null after any failed load.
            if (dataLoadErrors.Length == 0) xmlData = xmlDoc;
            else xmlData = null;
            if (srcRdr != null) srcRdr.Close();
            if ((xsdCompatStr != null) && (xsdCompatStr.CanSeek)) {
               xsdCompatStr.Close();
            }
         }

         // Reached only when Load finished; validation messages collected during it still fail the
         // load here.
         if (dataLoadErrors.Length > 0)
            throw new XmlLoadException(CXResMan.RM.GetString("msgXmlDataLoadErrorsM"),
                                       dataLoadErrors.ToString(), null, dataLoadErrorCnt);
      }

      private void OnValEvent_dataRead(Object sender,
                                       ValidationEventArgs e) {
         // Uses the same five-message limit as the static handler, but on the instance fields used
         // by setDataFromFile.
         if (dataLoadErrorCnt < MAX_DATA_LOAD_ERROR_CNT) {
            dataLoadErrors.Append((dataLoadErrorCnt + 1).ToString());
            dataLoadErrors.Append(" - ");
            dataLoadErrors.Append(e.Message);
            dataLoadErrors.Append('\n');
         } else if (dataLoadErrorCnt == MAX_DATA_LOAD_ERROR_CNT)
            dataLoadErrors.Append("...");
         dataLoadErrorCnt++;
      }
   } // Class XMLData
} // Namespace
