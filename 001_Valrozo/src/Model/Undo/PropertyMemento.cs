/*
 * Records one property change on a component as an undo memento, keeping the member spec and the
 * old and new values. Its description adds both values to the base text, with the spec's cleared
 * display name first for XML attributes. Two mementos count as the same item only when the base
 * check passes and both hold the very same member spec, so the old value of an earlier memento can
 * be carried over.
 */
using System.Text;

using Valrozo.CYREZA.Undo;
using Valrozo.TypeLib;
using Valrozo.TypeLib.XML;

namespace Valrozo.Model.Undo {
	/// <summary>
	/// Eine Eigenschaft ist im Modell geändert worden.
	/// </summary>
	public class PropertyMemento : ComponentMemento {
		private GenMemberSpec	m_memberSpec;
		private object			m_oldValue;
		private object			m_newValue;

		public PropertyMemento( Component aComp, GenMemberSpec aMemberSpec, object anOldValue,
								object aNewValue ) : base( aComp ) {
			m_memberSpec = aMemberSpec;
			m_oldValue = anOldValue;
			m_newValue = aNewValue;
		}

		public override void L_Dispose( DisposeType aDisposeType ) {
			if(!IsDiposed) {
				base.L_Dispose( aDisposeType );
				m_memberSpec = null;
				m_oldValue = null;
				m_newValue = null;
			}
		}

		public GenMemberSpec MemberSpec {
			get { return m_memberSpec; }
		}


		public object OldValue {
			get { return m_oldValue; }
		}


		public object NewValue {
			get { return m_newValue; }
		}


		/// <summary>
		/// For an XML attribute the text becomes the base text followed by " (Name:  old  -&gt;
		/// new)", and other specs leave out the name part.
		/// </summary>
		public override CXMementoDescription Description {
			get {
				CXMementoDescription desc = base.Description;
				StringBuilder buff = new StringBuilder( desc.Text );
				// Im Falle von Attributen den Namen des Attributes mit anzeigen.
				buff.Append( " (" );
				if(m_memberSpec is XMLAttributeSpec) {
					buff.Append( m_memberSpec.ClearedDisplayName );
					buff.Append( ":  " );
				}
				buff.Append( ConvertToString( m_oldValue ));
				buff.Append( "  ->  " );
				buff.Append( ConvertToString( m_newValue ));
				buff.Append( ")" );
				desc.Text = buff.ToString();
				return desc;
			}
		}


		public override bool IsSameMementoItem( ICXMemento aMemento ) {
			if(!base.IsSameMementoItem( aMemento )) 
				return false;
			PropertyMemento mem = aMemento as PropertyMemento;
			// Compares spec references, not names, so two distinct spec instances with equal names
			// are not merged.
			if(mem != null)
				return m_memberSpec == mem.MemberSpec;
			return false;
		}


		/// <summary>
		/// Übernimmt den Alt-Zustand aus dem übergebenen Speicherelement.
		/// </summary>
		/// <param name="aMemento">Früheres Speicherelement</param>
		public override void SetOldStateFrom( ICXMemento aMemento ) {
			PropertyMemento mem = aMemento as PropertyMemento;
			if(mem != null)
				m_oldValue = mem.OldValue;
		}


		private string ConvertToString( object obj ) {
			string ret = null;
			// A null value is shown as "---", while a non-null value with no member spec gives
			// null.
			if(obj == null) {
				ret = "---";
			} else if(m_memberSpec != null) {
				ret = m_memberSpec.ConvertNetValueToUIString( obj );
				if(ret == null) {
					// Sonst Allerweltsfunktion
					ret = obj.ToString();
				}
			}
			return ret;
		}
	}
}
