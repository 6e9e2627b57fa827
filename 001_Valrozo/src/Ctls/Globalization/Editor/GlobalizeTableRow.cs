/*
 * Holds one row of a globalization table editor, pairing an entry of the base dictionary with an
 * optional entry of a translation dictionary. GetValue and SetValue map column 1 to the base ID,
 * column 2 to the base value and column 3 to the translated value. Other columns read as null and
 * ignore writes, and nothing is read or written while the base entry is null. Writing column 3
 * edits, removes or creates the translation entry. Creation runs between StartRecording and
 * StopRecording on the project's memento holder, so it is captured as one recorded step.
 */
using Valrozo.Model.Globalization;
using Valrozo.Utils;

using Valrozo.CYREZA; 

namespace Valrozo.Ctls.Globalization.Editor
{
	/// <summary>
	/// Summary description for GlobalizeTableRow.
	/// </summary>
	public class GlobalizeTableRow
	{
		/// <summary>
		/// Also serves as the live flag that L_Dispose tests.
		/// </summary>
		private GlobalizeTableModel m_globTableModel; 

		private DictEntry m_baseEntry;
		/// <summary>
		/// Null until a caller assigns TranslEntry; until then column 3 reads as null.
		/// </summary>
		private DictEntry m_translEntry;

		// ------------------------------------------------------

		public GlobalizeTableRow(GlobalizeTableModel aGlobTableModel,
								 DictEntry aBaseEntry)
		{
			m_globTableModel = aGlobTableModel;
			m_baseEntry      = aBaseEntry;

			L_Init();
		}
		// -------------------------------------------------------------------------
		// Dispose
		// -------------------------------------------------------------------------
		internal void L_Dispose()
		{
			// Once the model reference is cleared, a second call does nothing.
			if (m_globTableModel != null) 
			{
				m_globTableModel = null;
				m_translEntry    = null;
				m_baseEntry      = null;
			}
		}
		// -------------------------------------------------------------------------
		// L_Init
		// -------------------------------------------------------------------------
		private void L_Init()
		{
			m_translEntry = null;
		}
		// -------------------------------------------------------------------------
		// BaseEntry
		// -------------------------------------------------------------------------
		public DictEntry BaseEntry
		{
			get
			{
				return m_baseEntry;
			}
		}
		// -------------------------------------------------------------------------
		// TranslEntry
		// -------------------------------------------------------------------------
		public DictEntry TranslEntry
		{
			get
			{
				return m_translEntry;
			}
			set
			{
				m_translEntry = value;
			}
		}

		// ------------------------------------------------------

		public string GetValue(int aColIndex)
		{
			// Example: GetValue(0) and GetValue(4) return null, and so does any column while the
			// base entry is missing.
			string theValue = null;
			if (m_baseEntry != null)
			{
				switch (aColIndex)
				{			
					case 1:
						theValue = m_baseEntry.ID;
						break;
					case 2:
						theValue = m_baseEntry.Value;
						break;
					case 3:
						if (m_translEntry != null)
							theValue = m_translEntry.Value;
						break;
				}
			}
			return theValue;
		}

		// ------------------------------------------------------

		public void SetValue(int aColIndex, string aValue, GlobalizeTableModel aGlobTableModel)
		{
			if (m_baseEntry != null)
			{
				switch (aColIndex)
				{			
					case 1:
						// A null or empty ID is ignored, so the base entry keeps its current ID;
						// column 2 below has no such check.
						if (!string.IsNullOrEmpty(aValue))
							m_baseEntry.ID = aValue;
						break;

					case 2:
						m_baseEntry.setXmlValue(aValue);
						break;

					case 3:
						if (m_translEntry != null)
						{
							// Non-empty text updates the translation and empty text removes it
							// from its parent's components. With no translation, only non-empty
							// text creates one, and empty text does nothing.
							if (!string.IsNullOrEmpty(aValue))
								m_translEntry.setXmlValue(aValue);
							else
								m_translEntry.Parent.L_Components.Remove(m_translEntry);
						}
						else
							if (!string.IsNullOrEmpty(aValue))
							CreateNewTranslID(aValue, aGlobTableModel);
					
						break;
				}
			}
		}
		// -------------------------------------------------------------------------
		// CreateNewTranslID
		// -------------------------------------------------------------------------
		private void CreateNewTranslID(string aValue, GlobalizeTableModel aGlobTableModel)
		{
			// Recording starts before the entry is created, so the creation and the ID and value
			// assignments all fall inside the recorded step.
			m_baseEntry.getProject().MementoHolder.StartRecording(this);

			DictEntry theNewDEntry = m_globTableModel.GlobalizeComp.CreateDictEntry(aGlobTableModel.TranslDictionary);
			if (theNewDEntry != null)
			{
				// The new entry takes the base ID, so both dictionaries hold the same key for this
				// row.
				theNewDEntry.ID    = m_baseEntry.ID;
				theNewDEntry.Value = aValue;
			}
			string theMsgUndo = CXResMan.RM.GetString("msgDPGlobEditNewDEntry");
			// The message uses the base ID and the given value, which the new entry takes.
			theMsgUndo        = string.Format(theMsgUndo, aGlobTableModel.TranslDictionary.CultureName, m_baseEntry.ID, aValue);

			// The formatted message becomes the label of the recorded step.
			m_baseEntry.getProject().MementoHolder.StopRecording(this, theMsgUndo);
		}
	}
}
