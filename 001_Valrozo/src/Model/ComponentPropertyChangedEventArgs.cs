/*
 * Event data for one changed component property: the component, the GenMemberSpec naming the
 * member, and the old and new values as plain objects, all set in the constructor and exposed
 * through read-only properties. Values are stored as passed, so value types arrive boxed.
 */
using System;
using Valrozo.TypeLib;

namespace Valrozo.Model
{
	public class ComponentPropertyChangedEventArgs : EventArgs
	{
		#region Data

		private Component component;
		private GenMemberSpec memberSpec;
		private Object oldValue;
		private Object newValue;
			
		#endregion

		#region Construction

		public ComponentPropertyChangedEventArgs( 
			Component comp, GenMemberSpec aMemberSpec, 
			object anOldValue, object aNewValue )
		{
			this.component = comp;
			this.memberSpec = aMemberSpec;
			this.oldValue = anOldValue;
			this.newValue = aNewValue;
		}

		#endregion

		#region Properties

		public Component Component
		{
			get	{ return component;	}
		}

		/// <summary>
		///	Returns the specification of the member that was changed.
		/// </summary>
		public GenMemberSpec MemberSpec
		{
			get	{ return memberSpec; }
		}

		public Object OldValue
		{
			get	{ return oldValue; }
		}

		public Object NewValue
		{
			get	{ return newValue; }
		}

		#endregion
	}
}
