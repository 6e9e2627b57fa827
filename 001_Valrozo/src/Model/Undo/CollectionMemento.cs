/*
 * An undo record for one sub component being added to or removed from a collection of the
 * component passed to the base class, together with the index it held. Disposing it decides from
 * the direction of the change and the dispose type whether the sub component may be released. Its
 * description appends a localised add or remove word and the sub component's display name.
 */
using System;
using System.Text;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Undo;
using Valrozo.TypeLib.XML.Exc;

namespace Valrozo.Model.Undo
{
	public class CollectionMemento : ComponentMemento
	{
		private Component subComponent;
		private int collectionIndex;
		private bool isAddMemento;

		public CollectionMemento(Component comp, Component subComp, int anIndex, bool adding) : base(comp)
		{
			subComponent = subComp;
			collectionIndex = anIndex;
			isAddMemento = adding;
		}

		/// <summary>
		/// For a removal memento disposed as Undo, an add memento disposed as Redo, or any memento
		/// disposed as None, the sub component goes to L_DisposeIfUnbound. The other two
		/// combinations leave it alone. The reference is dropped in every case.
		/// </summary>
		public override void L_Dispose(DisposeType aDisposeType)
		{
			if (!IsDiposed)
			{
				base.L_Dispose(aDisposeType);
				if (subComponent != null)
				{
					switch (aDisposeType)
					{
						case DisposeType.Undo:
							if (! isAddMemento)
								subComponent.L_DisposeIfUnbound();
							break;
						case DisposeType.Redo :
							if (isAddMemento)
								subComponent.L_DisposeIfUnbound();
							break;
						case DisposeType.None :
							subComponent.L_DisposeIfUnbound();
							break;
					}
				}
				subComponent = null;
			}
		}

		public Component SubComponent 
		{
			get { return subComponent; }
		}

		public int Index
		{
			get { return collectionIndex; }
		}

		public bool IsAdding
		{
			get { return isAddMemento; }
		}

		/// <summary>
		/// Example: a base text T becomes "T (&lt;add or remove text&gt;:  &lt;display name&gt;)".
		/// The description object from the base is changed and returned.
		/// </summary>
		public override CXMementoDescription Description
		{
			get
			{
				CXMementoDescription	desc			= base.Description;
				StringBuilder			oMementoText    = new StringBuilder(desc.Text);
				oMementoText .Append(" (");
				oMementoText .Append(GetAddRemoveText());
				oMementoText .Append(":  " + SubComponent.DisplayName + ")");
				desc .Text = oMementoText .ToString();
				return desc;
			}
		}

		/// <summary>
		/// If the sub component is not bound to a project, it is marked dirty.
		/// </summary>
		public override void StepRequestsCleared_memHolder()
		{
			// The dirty mark is applied only while the sub component is outside any project.
			Project pr = subComponent.getProject();
			if (pr == null)
				subComponent .SetComponentDirty();
		}

		#region private static

		/// <summary>
		/// Loads both localised strings on first use and shares them across all instances; only
		/// sm_addText is checked, since both are set together.
		/// </summary>
		private string GetAddRemoveText()
		{
			if (sm_addText == null)
			{
				sm_addText    = CXResMan.RM .GetString("cmdUnRedoCollAddTxt");
				sm_removeText = CXResMan.RM .GetString("cmdUnRedoCollRemoveTxt");
			}
			if (IsAdding)
				return sm_addText;
			else
				return sm_removeText;
		}

		/// <summary>Transient string in our current locale.</summary>
		private static string sm_addText = null;
		/// <summary>Transient string in our current locale.</summary>
		private static string sm_removeText = null;

		#endregion
	}
}
