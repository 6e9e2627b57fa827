/*
 * Records a schema change on a component as an undo memento by wrapping a SchemaChangeHolder,
 * which is disposed after the base memento and whose old state can be taken over from an earlier
 * memento of the same type.
 */
using Valrozo.CYREZA;
using Valrozo.CYREZA.Undo;
using Valrozo.Model.Undo;

namespace Valrozo.Model.Schema.Undo {
	/// <summary>Änderung aktuell für ein Objekt gesetzter Schemaeigenschaften</summary>
	public class SchemaChangeMemento : ComponentMemento {
		private SchemaChangeHolder	m_changeHolder;

		public SchemaChangeMemento( Component aComp, SchemaChangeHolder aChangeHolder ) : base( aComp ) {
			m_changeHolder = aChangeHolder;
		}

		public override void L_Dispose( DisposeType aDisposeType ) {
			if(!IsDiposed) {
				base.L_Dispose( aDisposeType );
				m_changeHolder.L_Dispose( aDisposeType );
			}
		}


		public SchemaChangeHolder ChangeHolder {
			get { return m_changeHolder; }
		}


		public override CXMementoDescription Description {
			get {
				string desc = CXResMan.RM.GetString( "cmdUnRedoSchemaApplied" );
				CXMementoDescription formatDesc = new CXMementoDescription( CreationTimeStamp, desc );
				return formatDesc;
			}
		}


		/// <summary>
		/// Returns false whatever the base check says, so a schema change is never merged with a
		/// neighbouring memento.
		/// </summary>
		public override bool IsSameMementoItem( ICXMemento aMemento ) {
			if(!base.IsSameMementoItem( aMemento )) 
				return false;
			// Schemaänderungen werden nie zusammengefasst.
			return false;
		}


		/// <summary>
		/// Mementos of any other type are ignored, and only the holder's OldState is replaced, so
		/// the current new state stays.
		/// </summary>
		public override void SetOldStateFrom( ICXMemento aMemento ) {
			SchemaChangeMemento mem = aMemento as SchemaChangeMemento;
			if(mem != null)
				m_changeHolder.OldState = mem.ChangeHolder.OldState;
		}
	}
}
