using Valrozo.Model.Schema;
using Valrozo.CYREZA.Undo;

namespace Valrozo.Model.Schema.Undo
{
	/// <summary>
	/// From a schema with old schema namespace to a schema with new schema namespace!
	/// </summary>
	public class SchemaChangeHolder
	{
		/// <summary>
		/// Holds schema components BEFORE schema attributes were set.
		/// For schema migration: The schema namespace of m_oldState is the old schema namespace.
		/// </summary>
		private SchemaStateHolder m_oldState;
		
		/// <summary>
		/// Holds schema components AFTER schema attributes were set.
		/// For schema migration: The schema namespace of m_newState is the new schema namespace.
		/// </summary>
		private SchemaStateHolder m_newState;

		public SchemaChangeHolder(SchemaStateHolder anOldState, SchemaStateHolder aNewState)
		{
			m_oldState = anOldState;
			m_newState = aNewState;
		}

		internal void L_Dispose(DisposeType aDisposeType)
		{
			if (m_oldState != null)
			{
				// The old state is disposed for everything except a redo, since a redo keeps the
				// old state alive for a later undo; the new state is treated the other way round.
				m_oldState .L_Dispose(aDisposeType != DisposeType.Redo);
			}
			if (m_newState != null)
			{
				m_newState .L_Dispose(aDisposeType != DisposeType.Undo);
			}
			m_oldState = null;
			m_newState = null;
		}

		internal SchemaStateHolder OldState
		{
			get { return m_oldState; }
			set
			{
				if (m_oldState != value)
				{
					// A replaced old state is disposed, so the caller passes ownership of the new
					// value to this holder.
					if (m_oldState != null)
						m_oldState .L_Dispose(true);
					m_oldState = value;
				}
			}
		}

		internal SchemaStateHolder NewState
		{
			get
			{
				return m_newState;
			}
		}
	}
}
