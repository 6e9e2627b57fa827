/*
 * Declares a property store keyed by a list of component names plus a property name. Reads are
 * overloaded on the default value's type, so the default passed also picks the return type;
 * setPropertyValue writes any object.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Valrozo.CYREZA.PropStore
{
	public interface ICXPropStorage
	{
		//	[2]	Methods
		#region Msc Methods		
		bool hasPropertyValue(ArrayList compNames, string propName);
		string getPropertyValue(ArrayList compNames, string propName, string defaultVal);
		/// <summary>
		/// Passing 0 as defaultVal selects this int overload; passing "0" selects the string
		/// overload above.
		/// </summary>
		int getPropertyValue(ArrayList compNames, string propName, int defaultVal);
		bool getPropertyValue(ArrayList compNames, string propName, bool defaultVal);
		Size getPropertyValue(ArrayList compNames, string propName, Size defaultVal);
		Point getPropertyValue(ArrayList compNames, string propName, Point defaultVal);
		Color getPropertyValue(ArrayList compNames, string propName, Color defaultVal);
		DateTime getPropertyValue(ArrayList compNames, string propName, DateTime defaultVal);
		FormWindowState getPropertyValue(ArrayList compNames, string propName, FormWindowState defaultVal);
		/// <summary>
		/// Returns nothing; results reach the caller only through the passed ICXStorableTable.
		/// </summary>
		void getPropertyValue(ArrayList compNames, string propName, ICXStorableTable storableTable);
		void setPropertyValue(ArrayList compNames, string propName, object newVal);
		#endregion
	}
}
