/*
 * Event data for a change of a component's display value, holding the component and its previous
 * display value, both fixed in the constructor and exposed read-only.
 */
using System;
using Valrozo.CYREZA;

namespace Valrozo.Model
{
	public class ComponentDisplayElementChangedEventArgs : EventArgs
	{
		#region Class data

		private Component m_component;
		private string m_oldDisplayValue;

		#endregion


		#region Construction

		public ComponentDisplayElementChangedEventArgs( Component aComp, 
			string anOldDisplayValue )
		{
			m_component = aComp;
			m_oldDisplayValue = anOldDisplayValue;
		}

		#endregion


		#region Properties

		public Component Component
		{
			get { return m_component; }
		}

		/// <summary>
		/// This value provides the old display value of the component.
		/// </summary>
		public string OldValue
		{
			get { return m_oldDisplayValue; }
		}
		#endregion
	}
}
