/*
 * Event data carrying one message identifier string, set at construction and exposed read-only.
 */
using System;

namespace Valrozo.CYREZA.Dialog.SecMessages
{
  public class CXSecMessageChaEventArgs : EventArgs
  {
    private String m_msgID;

    public CXSecMessageChaEventArgs(String aMsgID)
    {
      m_msgID = aMsgID;
    }

    public String MessageID
    {
      get
      { return m_msgID; }
    }
  }
}
