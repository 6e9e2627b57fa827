/*
 * Wraps a seekable stream, either a file opened read-only by path or a stream passed in, in an
 * XmlReader after checking that its content looks like XML. Construction stores the stream, then
 * Validate rewinds it, requires an XML declaration near the start and, when a namespace string is
 * given, searches the whole stream for it, rewinding again before InitNewReader creates the reader
 * over the same stream. Because the reader does not close its input, SetStreamToStart and Close
 * handle the stream themselves, rewinding it or closing it.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;

namespace Valrozo.CYREZA.XML
{
   public class CXXmlReader
   {
      //++++++++++++++++++++++++++++++++++++++++++++
      // private fields
      private string m_sourcePath;
      /// <summary>
      /// Replaced by each SetStreamToStart call; null after Close.
      /// </summary>
      private XmlReader m_reader;
      /// <summary>
      /// Must support seeking: Validate, FindString and SetStreamToStart all set Position.
      /// </summary>
      private Stream m_innerStream;

      //++++++++++++++++++++++++++++++++++++++++++++
      // constructors
      public CXXmlReader(string aSourcePath, string aValidationNamespace)
      {
         L_Init(aSourcePath, aValidationNamespace);
      }
      //--------------------------------------------
      public CXXmlReader(Stream aStream, string aValidationNamespace)
      {
         L_Init(aStream, aValidationNamespace);
      }
      //--------------------------------------------
      public void Close(bool closeInnerStream)
      {
         try {
            // The ReadState check keeps an already closed reader from being closed again.
            if (m_reader != null && m_reader.ReadState != ReadState.Closed) {
               m_reader.Close();
            }
         }
         finally {
            try {
               // A stream that is kept open is rewound so the caller can read it again from the
               // start.
               if (closeInnerStream && m_innerStream.CanSeek) {
                  m_innerStream.Close();
               } else {
                  m_innerStream.Position = 0;
               }
            }
            finally {
               // Reader and InnerStream return null from here on, whichever branch ran.
               m_reader = null;
               m_innerStream = null;
            }
         }
      }
      //++++++++++++++++++++++++++++++++++++++++++++
      // private methods
      private void L_Init(string aSourcePath, string aValidationNamespace)
      {
         m_sourcePath = aSourcePath;
         // FileShare.ReadWrite lets the file be opened even while other handles have it open for
         // writing.
         FileStream fs = new FileStream(m_sourcePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
         L_Init(fs, aValidationNamespace);
      }
      //--------------------------------------------
      private void L_Init(Stream aStream, string aValidationNamespace)
      {
         m_innerStream = aStream;
         try {
            Validate(aValidationNamespace);
            InitNewReader();
         }
         catch (Exception e) {
            // m_sourcePath is set only by the path constructor, so only a FileStream opened here
            // is closed; a caller's stream is rewound and left open before the exception is
            // rethrown.
            Close(m_sourcePath != null);
            throw e;
         }
      }
      //--------------------------------------------
      private void InitNewReader()
      {
         XmlReaderSettings readerSettings = new XmlReaderSettings();
         // Keeps the inner stream open when the reader closes, which SetStreamToStart relies on to
         // rewind and build a new reader.
         readerSettings.CloseInput = false;
         readerSettings.ProhibitDtd = false;
         // With no resolver, external resources referenced by the document are not resolved.
         readerSettings.XmlResolver = null;
         m_reader = XmlReader.Create(m_innerStream, readerSettings);
      }
      //++++++++++++++++++++++++++++++++++++++++++++
      // properties
      public XmlReader Reader
      {
         get { return m_reader; }
      }
      //--------------------------------------------------
      public Stream InnerStream
      {
         get { return m_innerStream; }
      }
      //++++++++++++++++++++++++++++++++++++++++++++
      // public methods
      public XmlReader SetStreamToStart()
      {
         if (m_reader.ReadState != ReadState.Closed) {
            m_reader.Close();
         }
         // Rewinds the shared stream so the new reader starts at the first byte.
         m_innerStream.Position = 0;
         InitNewReader();
         return m_reader;
      }

      private void Validate(string aNamespace)
      {
         m_innerStream.Position = 0;
         // Only the first 512 bytes are checked, decoded as UTF-8.
         byte[] buffer = new byte[512];
         int iRead = 0;
         iRead = m_innerStream.Read(buffer, 0, buffer.Length);
         m_innerStream.Position = 0;

         string sampleString = Encoding.UTF8.GetString(buffer);

         // XML-Nodes beginnen oft mit einem Whitespace; dieser muss ggf. entfernt werden,
         // weil er sonst beim DOM-Parser zu einem Fehler führen würde!
         sampleString = sampleString.TrimStart(new char[] { ' ', '\t', '\n', '\r' });
         // A document that starts directly with an element, e.g. "<root>", fails here, as does a
         // declaration not followed by a space.
         if (!sampleString.StartsWith("<?xml ")) {
            String msg = null;
            if (m_sourcePath != null) {
               msg = CXResMan.RM.GetString("msgXMLValErrFileFmtErr");
               msg = string.Format(msg, m_sourcePath);
            }
            else {
               msg = CXResMan.RM.GetString("msgXMLValErrStrFmtErr");
            }
            throw new CXXmlValXmlFmtException(msg);
         }

         // The namespace is looked for as plain text anywhere in the stream, not as an actual
         // namespace declaration.
         if (!String.IsNullOrEmpty(aNamespace) && !FindString(aNamespace)) {
            String msg = null;
            if (m_sourcePath != null) {
               msg = CXResMan.RM.GetString("msgXMLValErrFileNsErr");
               msg = string.Format(msg, m_sourcePath, aNamespace);
            }
            else {
               msg = CXResMan.RM.GetString("msgXMLValErrStrNsErr");
               msg = string.Format(msg, aNamespace);
            }
            throw new CXXmlValWrongNSException(msg);
         }
      }
      private bool FindString(String aString)
      {
         bool foundString = false;
         byte[] buffer = new byte[512];
         string oldStr = "";
         string newStr = "";
         int iRead = 0;

         m_innerStream.Position = 0;
         do {
            iRead = m_innerStream.Read(buffer, 0, buffer.Length);
            if (iRead > 0) {
               // Each chunk is checked together with the one before it, so a string split across a
               // 512-byte boundary is still found.
               oldStr = newStr;
               newStr = Encoding.UTF8.GetString(buffer);
               oldStr += newStr;
               if (oldStr.Contains(aString)) {
                  foundString = true;
                  break;
               }
            }
         }
         while (iRead > 0);
         // Rewound again so reading starts at the beginning whether or not the string was found.
         m_innerStream.Position = 0;

         return foundString;
      }
   }
}

namespace Valrozo.CYREZA.XML
{
   public class CXXmlValXmlFmtException : CXStnException
   {
      public CXXmlValXmlFmtException(String message)
         : base(message)
      { }
   }
   public class CXXmlValWrongNSException : CXStnException
   {
      public CXXmlValWrongNSException(String message)
         : base(message)
      { }
   }
}
