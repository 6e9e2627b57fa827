/*
 * Event data for a column property change: the property's name with its old and new value, set
 * once in the constructor and read-only afterwards.
 */
using System;

namespace Valrozo.CYREZA.Ctls.Table.Model {
	public class CXColPropertyChangedEventArgs : EventArgs {
	
		private String propName;
		private Object oldValue;
		private Object newValue;
		
		public CXColPropertyChangedEventArgs( String aPropertyName, Object anOldValue, Object aNewValue) {
			propName = aPropertyName;
			oldValue = anOldValue;
			newValue = aNewValue;
		}
		
		public String PropertyName {
			get {
				return propName;
			}
		}
		
		public Object OldValue {
			get {
				return oldValue;
			}
		}
		
		public Object NewValue {
			get {
				return newValue;
			}
		}
		
	}
	
}
