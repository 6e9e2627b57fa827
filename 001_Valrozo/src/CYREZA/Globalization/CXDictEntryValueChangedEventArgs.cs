/*
 * Event arguments for dictionary entry changes: the base type carries only the affected entry, and
 * the derived one adds whether the entry's ID or its value changed and the text it held before.
 */
using System;

namespace Valrozo.CYREZA.Globalization
{
   public class CXDictEntryChangedEventArgs : EventArgs
   {
      public CXDictEntryChangedEventArgs(ICXDictEntry aDictEntry)
      {
         m_dictEntry = aDictEntry;
      }

      public ICXDictEntry DictEntry
      {
         get
         {
            return m_dictEntry;
         }
      }

      private ICXDictEntry m_dictEntry;
   }


   public class CXDictEntryValueChangedEventArgs : CXDictEntryChangedEventArgs
   {
      public CXDictEntryValueChangedEventArgs(ICXDictEntry aDictEntry, ChangeType aChaType, 
                                              string anOldValue) : base(aDictEntry)
      {
         m_chaType = aChaType;
         // The old text is stored as given; nothing checks that it fits the change type.
         m_oldValue = anOldValue;
      }

      public ChangeType DictChangeType
      {
         get
         {
            return m_chaType;
         }
      }

      public string OldValue
      {
         get
         {
            return m_oldValue;
         }
      }

      public enum ChangeType
      {
         ID,         // old value refers to ID of item
         Value       // old value refers to value of item
      }

      /// <summary>
      /// Tells how OldValue is to be read.
      /// </summary>
      private ChangeType m_chaType;

      private string m_oldValue;
   }
}
