/*
 * Pairs one message ID with the controller that owns its state: Active reads and writes the active
 * state through the controller, and ToString returns the controller's description for that ID.
 */
using System;

namespace Valrozo.CYREZA.Dialog.SecMessages
{
   public class CXSecMessageEntry
   {
      private ICXSecMessageController m_msgController;
      private String m_msgID;

      internal CXSecMessageEntry(ICXSecMessageController aMsgController, String aMsgID)
      {
         m_msgController=aMsgController;
         m_msgID=aMsgID;
      }

      /// <summary>
      /// After this call ToString returns an empty string, because the controller field is null.
      /// </summary>
      internal void L_Dispose()
      {
         m_msgController=null;
         m_msgID=null;
      }

      public Boolean Active
      {
         set
         {
            m_msgController.SetSecMessageActiveState(m_msgID, value);
         }
         get
         {
            return m_msgController.GetSecMessageActiveState(m_msgID);
         }
      }

      public override String ToString()
      {
         if (m_msgController != null)
         {
            return m_msgController.GetSecMessageDescription(m_msgID);
         }

         return "";
      }

        /// <summary>
        /// Lets internal code recover the controller and ID this entry was built from.
        /// </summary>
        internal ICXSecMessageController MessageController
        {
            get { return m_msgController; }
        }

        internal String MessageID
        {
            get {return m_msgID;}
        }
    }
}
