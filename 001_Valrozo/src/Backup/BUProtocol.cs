/*
 * Keeps a rolling text log of backup and restore events in a file inside a given directory, with
 * the newest entry first and at most 100 lines. The constructor builds the path and creates an
 * empty file if none exists. AddMessage writes the new entry to a temporary file, copies older
 * lines after it, then swaps that file in. GetMessages parses each "type;timestamp;text" line back
 * into messages. Failures opening, writing or reading the file are rethrown as
 * BUProtocolException, with a localized prefix followed by the original message.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Utils;

namespace Valrozo.Backup
{
    public class BUProtocol
    {
        /// <summary>
        /// AddMessage stores each value's name in the file, not its number, and GetMessages
        /// converts the name back.
        /// </summary>
        public enum MessageType     :   int
        {
            AutoBU,
            AddBU,
            ManBU,
            BUError,
            Restore,
            RestoreErr,
        }

        /// <summary>
        /// Line cap for the file: the new entry plus up to 99 earlier lines.
        /// </summary>
        private const int   STN_BU_PROTOCOLMSG_COUNT = 100;

        internal const string  STN_BU_PROTOCOL_NAME = "BUProtocol.ptc";

        private string              m_protocolPath;

        /// <summary>
        /// Any failure is wrapped in BUProtocolException, including a null aDirInfo or a directory
        /// where the file cannot be created.
        /// </summary>
        public BUProtocol( DirectoryInfo aDirInfo)
        {
            try
            {
                m_protocolPath = Path.Combine( aDirInfo.FullName, STN_BU_PROTOCOL_NAME);
                L_Init();
            }
            catch( Exception x)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append( CXResMan.RM.GetString( "msgBUPtcErrInit"));
                sb.Append( "\n\n");
                sb.Append( x.Message);
                throw new BUProtocolException( sb.ToString());
            }
        }

        /// <summary>
        /// Creates an empty file only when it is missing, so the readers in AddMessage and
        /// GetMessages can open it. Existing content is left as it is.
        /// </summary>
        private void L_Init()
        {
            FileInfo protocolFile = new FileInfo( m_protocolPath);
            if( !protocolFile.Exists)
            {
                FileStream fs = protocolFile.Create();
                fs.Close();
            }
        }

        public string           ProtocolPath
        {
            get
            {
                return m_protocolPath;
            }
        }

        public void AddMessage( MessageType aMsgType, DateTime aTimeStamp, string aMsg)
        {
            StringBuilder   errMsg;
            try
            {
                /// build string of new message and some other messages if necessary
                StringBuilder sb = new StringBuilder();
                sb.Append( aMsgType.ToString());
                sb.Append( ';');
                // The timestamp is written in XML local-time form, and GetMessages reads it back
                // with the same mode.
                sb.Append( XmlConvert.ToString( aTimeStamp, XmlDateTimeSerializationMode.Local));
                sb.Append( ';');
                sb.Append( aMsg);

                string protocolEntry         = sb.ToString();

                // The temporary file sits beside the log with a ".tmp" extension and is
                // overwritten, not appended to.
                string newProtocolFileName = Path.ChangeExtension( m_protocolPath, ".tmp");
                StreamReader sr = null;
                StreamWriter sw = null;

                /// Dispose sr and sw objects in a finally block and try/finally block needed 
                bool inFinallyOnError = true;
                try
                {
                    sr = new StreamReader( m_protocolPath, Encoding.UTF8);
                    sw = new StreamWriter( newProtocolFileName, false, Encoding.UTF8);
                    // The new entry is written before the old lines, which keeps the file ordered
                    // newest first.
                    sw.WriteLine( protocolEntry);
                    int msgIndex = 1;
                    // msgIndex counts the lines already written, starting at 1 for the new entry.
                    // With 150 old lines, only the first 99 are copied and the other 51 are
                    // dropped.
                    while( ((protocolEntry = sr.ReadLine()) != null) && msgIndex < STN_BU_PROTOCOLMSG_COUNT)
                    {
                        sw.WriteLine( protocolEntry);
                        msgIndex++;
                    }
                    inFinallyOnError = false;
                }
                finally
                {
                    // The nested finally closes the reader even if closing the writer throws.
                    try
                    {
                        if( sw != null)
                        {
                            if( !inFinallyOnError)
                                sw.Flush();
                            sw.Close();
                        }
                    }
                    finally
                    {
                        if( sr != null)
                            sr.Close();
                    }
                }
                // Both streams are closed at this point. The old log is deleted first because
                // File.Move fails when the target exists. A failure between the two calls leaves
                // only the .tmp file.
                File.Delete( m_protocolPath);
                File.Move( newProtocolFileName, m_protocolPath);
            }
            catch( Exception x)
            {
                errMsg = new StringBuilder();
                errMsg.Append( CXResMan.RM.GetString( "msgBUPtcErrAddMsg"));
                errMsg.Append( "\n\n");
                errMsg.Append( x.Message);
                throw new BUProtocolException( errMsg.ToString());
            }
        }

        /// <remarks> entries in Protocol ordered by time</remarks>
        public List<BUProtocolMessage>         GetMessages()
        {
            // Entries come back in file order, which AddMessage keeps newest first.
            List<BUProtocolMessage>     protocolEntryList = new List<BUProtocolMessage>();
            StreamReader            sr = null;
            try
            {
                sr = new StreamReader( m_protocolPath, Encoding.UTF8);
                string curLine = null;
                while( (curLine = sr.ReadLine()) != null)
                {
                    // Lines with no ';' are skipped.
                    int msgTypePos = curLine.IndexOf( ';');
                    if( msgTypePos >= 0)
                    {
                        string msgType = curLine.Substring( 0, msgTypePos);
                        try
                        {
                            // AddBU is passed as the default value for the conversion of the type
                            // text.
                            MessageType msgTypeVal = CXStringUtil.StringToEnum<MessageType>( msgType, MessageType.AddBU);
                            // Only the first two semicolons split the line, so the message text
                            // may itself contain ';'. Lines with just one ';' are dropped.
                            int timeStampPos = curLine.IndexOf( ';', msgTypePos+1);
                            if( timeStampPos >= 0)
                            {
                                // msgType is reused, first for the timestamp text and then for the
                                // message text.
                                msgType = curLine.Substring( msgTypePos+1, timeStampPos-msgTypePos-1);
                                DateTime timeStamp = XmlConvert.ToDateTime( msgType, XmlDateTimeSerializationMode.Local);
                                msgType = curLine.Substring( timeStampPos+1);
                                BUProtocolMessage protocolEntry = new BUProtocolMessage( msgTypeVal, timeStamp, msgType);
                                protocolEntryList.Add( protocolEntry);
                            }
                        }
                        catch( Exception x)
                        {
                            // A bad line is skipped, and reading goes on with the next one.
                            CXWAUtil.L_Ignore( x);
                        }
                    }
                }
            }
            catch( Exception x)
            {
                // Reached when the file cannot be opened or read.
                StringBuilder sb = new StringBuilder();
                sb.Append( CXResMan.RM.GetString( "msgBUPtcErrGetMsgs"));
                sb.Append( "\n\n");
                sb.Append( x.Message);
                throw new BUProtocolException( sb.ToString());
            }
            finally
            {
                if( sr != null)  sr.Close();
            }
            return protocolEntryList;
        }
    }
}
