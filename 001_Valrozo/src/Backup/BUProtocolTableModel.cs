/*
 * Builds a read-only, three-column table of backup protocol messages that are loaded once from a
 * directory. The constructor stores the path and loads the list straight away through BUProtocol,
 * so RowCount and the cell values reflect the directory as it was at construction. No cell can be
 * selected, and out-of-range requests fall through to the base model.
 */
using System;
using Valrozo.CYREZA.Utils;
using System.IO;
using System.Collections.Generic;
using Valrozo.CYREZA.Ctls.Table.Model;
namespace Valrozo.Backup
{
    public class BUProtocolTableModel : CXGenTableModel
    {
        private string m_protocolPath;
        private List<BUProtocolMessage> m_msgList;

        public BUProtocolTableModel(String aProtocolPath)
        {
            m_protocolPath = aProtocolPath;
            //create Messagelist
            L_Init();
        }

        public override void L_Dispose()
        {
            if (L_IsDisposed == false)
            {
                m_msgList.Clear();
                base.L_Dispose();
            }
        }

        /// <summary>
        /// The list is assigned only here. L_Dispose clears it, so RowCount reads zero after
        /// disposal.
        /// </summary>
        private void L_Init()
        {
            DirectoryInfo datasDir = new DirectoryInfo(m_protocolPath);
            BUProtocol p = new BUProtocol(datasDir);
            m_msgList = p.GetMessages();
        }

        public override int ColumnCount
        {
            get { return 3; }
        }

        public override int RowCount
        {
            get { return m_msgList.Count; }
        }

        public override bool isCellSelectable(int rowIndex, int columnIndex)
        { return false;}

        public override object l_getValue(int rowIndex, int columnIndex)
        {
            // Column 0 is the message type, 1 the timestamp formatted for the current culture, and
            // 2 the message text. For example, row 5 in a list of 5 messages, or column 3, goes to
            // the base implementation.
            if ((rowIndex >= 0 && rowIndex < m_msgList.Count) && (columnIndex >= 0 && columnIndex < 3))
            {
                object columnVal = null;
                BUProtocolMessage msg = m_msgList[rowIndex];
                switch (columnIndex)
                {
                    case 0:
                        columnVal = msg.MsgType;
                        break;
                    case 1:
                        {
                            columnVal = CXDateTime.FormatDateTimeForCurrCulture(msg.TimeStp);
                            break;
                        }
                    case 2:
                        columnVal = msg.Message;
                        break;
                }
                return columnVal;
            }
            else { return base.l_getValue(rowIndex, columnIndex); }
        }
    }
}
