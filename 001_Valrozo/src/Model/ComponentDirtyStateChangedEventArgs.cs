/*
 * Event data carrying the Component whose dirty state changed; it holds only that reference, set
 * in the constructor.
 */
using System;
using Valrozo.CYREZA.Backup;

namespace Valrozo.Model
{
	public class ComponentDirtyStateChangedEventArgs : EventArgs
	{
		#region Data

		private Component m_component;

		#endregion

		#region Construction

		public ComponentDirtyStateChangedEventArgs( Component aComp )
		{
			m_component = aComp;
		}

		#endregion

		#region Methods

		public Component Component
		{
			get { return m_component; }
		}

		#endregion
	}
}
