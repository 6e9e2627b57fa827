/*
 * Defines a structural model node built from an existing XML node or from a schema element. It has
 * no designer page. Marking it dirty is handed down to its child components. After it is inserted
 * or removed, it walks its component subtree and notifies the nearest project units.
 */
using System.Xml;
using System.Xml.Schema;
using System.ComponentModel;
using System.Windows.Forms;

using Valrozo.TypeLib.XML;

#pragma warning disable 1591

namespace Valrozo.Model
{
	public class StructNode: Component
	{
		public StructNode (XmlNode anXmlNode, XMLSchema aSchema, XMLTypeDict aTypeDict, bool isDeepCopy)
			:
			base (anXmlNode, aSchema, aTypeDict, isDeepCopy)
		{
		}
		
		public StructNode (XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, XmlDocument aTargetXmlDocument)
			:
			base (anXmlSchemaElement, aSchema, aTargetXmlDocument)
		{
		}
		
		public override void L_Dispose ()
		{
			if (!L_IsDisposed)
			{
				base.L_Dispose ();
			}
		}
		
		public override bool HasDesPage
		{
			get
			{
				return false;
			}
		}
		
		internal override void SetComponentDirty ()
		{
			// Dirtiness is passed to each direct child, and each child handles its own subtree.
			foreach (Component _comp in L_Components)
				_comp.SetComponentDirty ();
		}
		
		protected override void InternalAfterInsert ()
		{
			base.InternalAfterInsert ();
			// The walk starts at this node itself, after the base insert handling has finished.
			CallAfterInsertForPUnits (this);
		}
		
		protected override void InternalAfterRemove ()
		{
			base.InternalAfterRemove ();
			CallAfterRemoveForPUnits (this);
		}
		
		private void CallAfterInsertForPUnits (Component aComp)
		{
			// The recursion stops at a project unit and does not visit that unit's children. Any
			// nested units are left to that unit to handle.
			ProjectUnit _pu = aComp as ProjectUnit;
			if (_pu != null)
			{
				_pu.AfterInsertUnit ();
			}
			else
			{
				// A component that is not a project unit is only a container, so the search goes
				// on into each of its children.
				foreach (Component _chldComp in aComp.L_Components)
					CallAfterInsertForPUnits (_chldComp);
			}
		}
		
		private void CallAfterRemoveForPUnits (Component aComp)
		{
			// This mirrors the insert walk, calling AfterRemoveUnit on the same set of nearest
			// units.
			ProjectUnit _pu = aComp as ProjectUnit;
			if (_pu != null)
			{
				_pu.AfterRemoveUnit ();
			}
			else
			{
				foreach (Component _chldComp in aComp.L_Components)
					CallAfterRemoveForPUnits (_chldComp);
			}
		}
	}
}

#pragma warning restore 1591
