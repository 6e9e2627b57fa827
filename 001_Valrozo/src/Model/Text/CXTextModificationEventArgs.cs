/*
 * Defines the event arguments that describe a text modification: who made it and where it starts,
 * with subclasses adding the inserted text or the old and new text of a replacement. The base also
 * carries a selection holder and a memento mode, both settable only inside the assembly after
 * construction.
 */
using System;
using Valrozo.Model.Undo.Text;
using Valrozo.TextEdit.Base;

namespace Valrozo.Model.Text{
	/// <summary>
	/// Starts with no selection holder and a memento mode of None until internal code sets them.
	/// </summary>
	public class TextModificationEventArgs: EventArgs{
		public TextModificationEventArgs(Object aModifier, int aStartIndex){
			m_modifier = aModifier;
			m_startIndex = aStartIndex;
			m_selHolder = null;
			m_txtMemMode = TextMementoMode.None;
		}
		#region Accessors
			public Object                Modifier{
				get{
					return m_modifier;
				} 
			}
			public int                   StartIndex{
				get{
					return m_startIndex;
				}
			}
			public SelectionHolder       SelectionHolder{
				get{
					return m_selHolder;
				}
			}
			/// <summary>
			/// Internal setter, so handlers outside the assembly only read the holder, which stays
			/// null unless it is set here.
			/// </summary>
			internal void SetSelHolder(SelectionHolder aSelHolder){
				m_selHolder = aSelHolder;
			}
			internal TextMementoMode     TextMementoMode{
				get{
					return m_txtMemMode;
				}
				set{
					m_txtMemMode = value;
				} 
			}
		#endregion
		#region Instance variables
			private Object               m_modifier;
			private int                  m_startIndex;
			private SelectionHolder      m_selHolder;
			private TextMementoMode      m_txtMemMode;
		#endregion
	}

	/// <summary>
	/// Text is the string involved in the change at StartIndex.
	/// </summary>
	public class TextChangedEventArgs: TextModificationEventArgs{
		public TextChangedEventArgs(Object aModifier, int aStartIndex, String aText)
			:base(aModifier, aStartIndex){
			m_text = aText;
		}
		#region Accessors
			public String    Text{
				get{
					return m_text;
				}
			}
		#endregion
		#region Instance variables
			private String       m_text;
		#endregion
	}
	
	/// <summary>
	/// Keeps both strings, so a handler can compare the replaced text with its replacement at
	/// StartIndex.
	/// </summary>
	public class TextReplacedEventArgs: TextModificationEventArgs{
		public TextReplacedEventArgs(Object aModifier, int aStartIndex, String anOldText, String aNewText)
		: base(aModifier, aStartIndex){
			m_oldText = anOldText;
			m_newText = aNewText;
		}
		#region Accessors
			public String OldText{
				get{
					return m_oldText;
				}
			}
			public String NewText{
				get{
					return m_newText;
				}
			}
		#endregion
		#region Instance variables
			private String       m_oldText;
			private String       m_newText;
		#endregion
	}
}
