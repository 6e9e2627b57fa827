/*
 * Builds XML in memory: an XmlWriter writes UTF-8 into a private MemoryStream, callers write
 * through Writer, then call SetStreamToStart to finish the document and read the bytes from
 * InnerStream. Close releases both and nulls the fields.
 */
using System.Xml;
using System.Text;
using System.IO;

namespace Valrozo.CYREZA.XML
{
   public class CXXmlWriter
   {
      //++++++++++++++++++++++++++++++++++++++++++++
      // private fields
      private XmlWriter m_writer;
      private MemoryStream m_innerStream;

      //++++++++++++++++++++++++++++++++++++++++++++
      // constructors
      public CXXmlWriter() : this(true, false, true) { }
      public CXXmlWriter(bool doIndent, bool isFragment, bool stnXmlWriterUTF8Enc)
      {
         XmlWriterSettings writerSettings = GetStnXmlWriterSettings(doIndent, isFragment, stnXmlWriterUTF8Enc);
         m_innerStream = new MemoryStream();
         m_writer = XmlWriter.Create(m_innerStream, writerSettings);
      }
      //--------------------------------------------
      public void Close(bool closeInnerStream)
      {
         try {
            if (Writer.WriteState != WriteState.Closed) {
               Writer.Close();
            }
         }
         finally {
            try {
               if (closeInnerStream && m_innerStream.CanSeek)
                  m_innerStream.Close();
            }
            finally {
               // Writer and InnerStream return null after Close, even when the stream was left
               // open, so callers must already hold the stream they want to keep.
               m_writer = null;
               m_innerStream = null;
            }
         }
      }
      //++++++++++++++++++++++++++++++++++++++++++++
      // static methods
      private static XmlWriterSettings GetStnXmlWriterSettings(bool doIndent, bool isFragment, bool stnXmlWriterUTF8Enc)
      {
         XmlWriterSettings writerSettings = new XmlWriterSettings();
         if (isFragment)
            writerSettings.ConformanceLevel = System.Xml.ConformanceLevel.Fragment;
         // No byte order mark is written, so the stream holds only the XML bytes.
         writerSettings.Encoding = new UTF8Encoding(false);
         writerSettings.Indent = doIndent;
         // Closing the writer leaves the MemoryStream open, which SetStreamToStart depends on to
         // keep the output readable.
         writerSettings.CloseOutput = false;
         return writerSettings;
      }
      //++++++++++++++++++++++++++++++++++++++++++++
      // properties
      public XmlWriter Writer
      {
         get { return m_writer; }
      }
      //--------------------------------------------------
      public MemoryStream InnerStream
      {
         get { return m_innerStream; }
      }
      //++++++++++++++++++++++++++++++++++++++++++++
      // public methods
      public void SetStreamToStart()
      {
         // Closing the writer also ends any open elements; after this the writer accepts no more
         // output.
         if (m_writer.WriteState != WriteState.Closed) {
            m_writer.Flush();
            m_writer.Close();
         }
         // Position 0 lets the caller read the finished document from its first byte.
         m_innerStream.Position = 0;
      }
   }
}
