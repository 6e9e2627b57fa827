/*
 * An ordered list of model components that raises events before and after each add and remove, and
 * when the whole list is replaced. The same class serves as a working set for edit operations
 * (delete, replace, insert, set property). Each of these wraps its model changes in the project's
 * MementoHolder StartRecording/StopRecording inside try/finally, so one call forms one recorded
 * step even when it throws. ContainerComponents, the subclass owned by a container component, sets
 * Parent and runs the component's insert and remove hooks. It also marks the hierarchy dirty,
 * re-raises its events on the project's top-level collection, and records a CollectionMemento at
 * project level.
 */
using System;
using System.Collections;
using Valrozo.TypeLib.XML;
using Valrozo.CYREZA.Undo;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.PropStore;
using Valrozo.Exc;
using Valrozo.CYREZA.Help;
using Valrozo.TypeLib;
using Valrozo.TypeLib.XML.Exc;
using Valrozo.Model.Undo;

namespace Valrozo.Model
{
	public class ComponentCollection
	{ 
		#region delegates & events
		public event ComponentAddedEventHandler ComponentBeforeAddEvent;
		public event ComponentAddedEventHandler ComponentAddedEvent;
		public event ComponentRemovedEventHandler ComponentRemovedEvent;
		public event ComponentRemovedEventHandler ComponentBeforeRemoveEvent;
		public event CompCollReplacedEventHandler CompCollReplacedEvent;
		#endregion

		/// <summary>
		/// Backing list of Component objects; L_IsDisposed treats null here as disposed.
		/// </summary>
		private ArrayList compList;
	
		public ComponentCollection()
		{
			compList = new ArrayList();
		}

		protected bool L_IsDisposed
		{
			get
			{
				return compList == null;
			}
		}

		/// <summary>
		/// Walks from the last index down to 0 so that each RemoveAt leaves the indices still to be
		/// visited unchanged. Each component is disposed before it is removed, and the removal goes
		/// to compList directly, so no remove events are raised.
		/// </summary>
		internal virtual void L_Dispose()
		{
			if (!L_IsDisposed)
			{
				int ivIndex = Count - 1;

				for (int i = ivIndex; i >= 0; i--)
				{
					this[i] .L_Dispose();
					this .compList .RemoveAt(i);
				}
			}
		}

		public int IndexOf(Component aComp)
		{
			return compList .IndexOf(aComp);
		}

		/// <summary>
		/// Read-only; an index outside 0..Count-1 throws from the ArrayList.
		/// </summary>
		public Component this[int anIndex] 
		{
			get	
			{
				Component cmp = (Component)compList[anIndex];
				return cmp;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return compList .GetEnumerator();
		}
		
		public int Count
		{
			get {return compList .Count; }
		}

		public bool Contains(Component aComp)
		{
			return compList .Contains(aComp);
		}

		/// <summary>
		/// 	Returns ID TRUE if the only elmt is a Project.
		/// </summary>
		public bool HasOnlyProject
		{
			get { return (Count == 1 && this[0] is Project); }
		}

		public bool DeepContains(Component aComp)
		{
			bool foundIt = false;
			// True if aComp is itself an element or a descendant of any element. Example: with {A}
			// where B is A's child, DeepContains(B) is true.
			foreach(Component eachComp in this)
			{
				if (aComp == eachComp || aComp .HasAsAncestor(eachComp))
				{
					foundIt = true;
					break;
				}
			}
			return foundIt;
		}

		/// <summary>
		/// Returns true if any other component of this collection is an ancestor of aComp.
		/// </summary>
		/// <param name="aComp">aComp != null is assumed.</param>
		/// <returns></returns>
		public bool HasAnyAnchestorFor(Component aComp)
		{
			bool foundIt = false;
			foreach(Component eachComp in this)
			{
				// Skipping aComp itself means membership alone does not count. Example: with {A,
				// B}, where B is a child of A, the call gives true for B and false for A.
				if (aComp != eachComp && aComp .HasAsAncestor(eachComp))
				{
					foundIt = true;
					break;
				}
			}
			return foundIt;
		}

		public Component[] getComponentArray()
		{
			Component[] cArr = new Component[compList .Count];
			for(int i = 0; i < compList .Count; i++)
				cArr[i] = (Component) compList[i];  
			return cArr;
		}

		/// <summary>
		/// Deletes the working set from the model. Only top-level components are taken, because
		/// descendants leave together with their ancestors. All parents are validated first, so a
		/// failing check throws before anything changes. The undo recording is keyed to the project
		/// of the first element. An empty collection does nothing.
		/// </summary>
		public void DeleteComponents()
		{
			Project pr = null;
			if (Count > 0)
			{
				ComponentCollection cc = GetTopLevelComponents(false);		
				TestDelete(cc);	// may throw exception!
				pr = this[0] .getProject();
				if (pr != null)
					pr .MementoHolder .StartRecording(this);
				try
				{
					// The working set is emptied inside the recording, before its components leave
					// their parents; this raises CompCollReplacedEvent on this collection.
					Clear();
					foreach(Component eachComp in cc)
					{
						// A component with no parent is only dropped from this collection and is
						// not removed from anything else.
						if (eachComp .Parent != null)
							eachComp .Parent .L_Components .Remove(eachComp);
					}
				}
				finally
				{
					if (pr != null)
						pr .MementoHolder .StopRecording(this);
				}
			}
		}

		/// <summary>
		/// Replaces this[0] by the component in the given component collection.
		/// The given component collection is not modified!
		/// </summary>
		/// <param name="aCColl"></param>
		public void ReplaceComponents(ComponentCollection aCColl)
		{
			// Works only on a single selected component that has a parent; otherwise the call
			// silently does nothing. The parent's ValidatingReplace performs and checks the actual
			// swap.
			if (aCColl != null && aCColl .Count > 0 && this .Count == 1)
			{
				Component parent =  this[0] .Parent;
				if (parent != null)
				{
					Project pr = parent .getProject();
					if (pr != null)
						pr.MementoHolder .StartRecording(this);
					try
					{
						parent .ValidatingReplace(this[0], aCColl);
					}
					finally
					{
						if (pr != null)
							pr .MementoHolder .StopRecording(this);
					}
				}
			}
		}

		/// <summary>
		/// this must contain exactly one container!
		/// Insert given aCColl aTong this[0].
		/// </summary>
		/// <param name="aCColl"></param>
		public void InsertComponents(ComponentCollection aCColl)
		{
			// Inserts copies of aCColl as children of the single selected container, passing -1 as
			// the index.
			if (aCColl != null && aCColl .Count > 0 && this .Count == 1 && this[0] .IsContainer)
			{
				InternalInsertComponents(aCColl, this[0], -1);
			}				
		}

		/// <summary>
		/// Insert given aCComp right before the objects in this.
		/// </summary>
		/// <param name="aCColl"></param>
		public void FrontInsertComponents(ComponentCollection aCColl)
		{
			InternalInsertComponents(aCColl, false);
		}

		/// <summary>
		/// Insert given aCComp right back the objects in this.
		/// </summary>
		/// <param name="aCColl"></param>
		public void BackInsertComponents(ComponentCollection aCColl)
		{
			InternalInsertComponents(aCColl, true);
		}

		/// <summary>
		/// Inserts next to the single selected component within its parent. Example: if it sits at
		/// index 3, front insertion targets 3 (before it) and back insertion targets 4 (after it).
		/// </summary>
		private void InternalInsertComponents(ComponentCollection aCColl, bool isBack)
		{
			if (aCColl != null && aCColl .Count > 0 && Count == 1)
			{
				Component prnt = this[0] .Parent;
				if (prnt != null)
				{
					int indxAt = prnt .L_Components .IndexOf(this[0]);
					if (isBack)
						indxAt++;
					InternalInsertComponents(aCColl, prnt, indxAt);
				}
			}
		}

		private void InternalInsertComponents(ComponentCollection aCColl, Component aTargetComp, int anInsertIndex)
		{
			// Deep copies of the top-level components are inserted, so aCColl and its components
			// stay where they are. Selected descendants of a selected ancestor arrive inside that
			// ancestor's copy rather than twice.
			ComponentCollection topCColl = aCColl .GetTopLevelComponents(true); // Copies!
			// If there is nothing to insert, no recording is started.
			if (topCColl .Count > 0)
			{
				Project pr = aTargetComp .getProject();
				if (pr != null)
					pr .MementoHolder .StartRecording(this);
				try
				{
					aTargetComp .ValidatingInsert(topCColl, anInsertIndex);
				}
				finally
				{
					if (pr != null)
						pr .MementoHolder .StopRecording(this);
				}
			}		
		}
		/// <summary>
		/// Insert given aComp into the parent component of this.
		/// However this precisely does not insert a COPY of aComp, but aComp itself.
		/// </summary>
		/// <param name="aComp"></param>
		/// <param name="aTargetComponent"></param>
		/// 
		/// <param name="anInsertIndex"> -1 = append at end of collection, 0 = in front of all, ...</param>
		public void InsertNewComponent(Component aComp, Component aTargetComponent, int anInsertIndex)
		{
			// Builds the proposed new child list and checks it before anything changes. Example:
			// with this = {X, Y} and anInsertIndex = 1, the candidate list is {X, aComp, Y}. If
			// VerifySubComponents throws, nothing is recorded or modified; otherwise
			// SynchSubComponents applies the list to aTargetComponent.
			ComponentCollection cc = new ComponentCollection();
			foreach (Component comp in this) 
				cc .Add(comp);
			if (anInsertIndex == -1)
				cc .Add(aComp);
			else
				cc .Insert(anInsertIndex, aComp);
			aTargetComponent .VerifySubComponents(cc);	// may throw exception!
			Project pr = aTargetComponent .getProject();
			if (pr != null)
				pr .MementoHolder .StartRecording(this);
			try
			{
				aTargetComponent .SynchSubComponents(cc);
			}
			finally
			{
				if (pr != null)
					pr .MementoHolder .StopRecording(this);
			}
		}

		public void GetNewCmpInSubCommands(CXCommandGroup aTargetCmdGrp)
		{
			// New-component commands are offered only when exactly one component is selected.
			if (Count == 1)
			{
				Component comp = this[0];
				comp .AddNewCompsInCmds(aTargetCmdGrp, true);
			}
		}

		public void GetNewCmpForeSubCommands(CXCommandGroup aTargetCmdGrp)
		{
			InternalGetNewCmpPosSubCommands(aTargetCmdGrp, false);
		}

		public void GetNewCmpBackSubCommands(CXCommandGroup aTargetCmdGrp)
		{
			InternalGetNewCmpPosSubCommands(aTargetCmdGrp, true);
		}

		/// <summary>
		/// Uses the same index rule as InternalInsertComponents: the selected component's index in
		/// its parent for front, plus one for back. No commands are added when the selection is not
		/// exactly one component or has no parent.
		/// </summary>
		private void InternalGetNewCmpPosSubCommands(CXCommandGroup aTargetCmdGrp, bool isBack)
		{
			if (Count == 1)
			{
				Component prnt = this[0] .Parent;
				if (prnt != null)
				{
					int indxAt = prnt .L_Components .IndexOf(this[0]);
					if (isBack)
						indxAt++;
					prnt .AddNewCompsPosCmds(aTargetCmdGrp, indxAt);
				}
			}
		}

		public void GetNewCmpReplSubCommands(CXCommandGroup aTargetCmdGrp)
		{
			if (Count == 1)
			{
				Component prnt = this[0] .Parent;
				if (prnt != null)
				{
					prnt .AddNewCompsReplCmds(aTargetCmdGrp, this[0]);
				}
			}
		}

		/// <summary>
		/// Applies aVal to every component and keeps going after a failure. The result is false if
		/// any SetValue returned false. An empty collection returns true without recording
		/// anything.
		/// </summary>
		public bool SetProperty(TypeLib.GenMemberSpec aSpec, object aVal)
		{
			bool allOk = true;
			Project pr = null;
			if (Count > 0)
				pr = this[0] .getProject();
			if (pr != null)
				pr .MementoHolder .StartRecording(this);
			try
			{
				foreach (Component cmp in compList)
				{
					if (! aSpec .SetValue(cmp, aVal))
						allOk = false;
				}
			}
			finally
			{
				if (pr != null)
					pr .MementoHolder .StopRecording(this);
			}
			return allOk;
		}

		#region internal

		/// <summary>
		/// Keeps only the components with no ancestor inside this collection. Example: {A, B (child
		/// of A), C} gives {A, C}, either as the same objects or, when asCopy is set, as deep
		/// copies.
		/// </summary>
		internal ComponentCollection GetTopLevelComponents(bool asCopy)
		{
			// here we have to sort out all children!
			ComponentCollection cc = new ComponentCollection();
			foreach(Component eachComp in this)
			{
				if (! HasAnyAnchestorFor(eachComp))
				{
					if (asCopy)
						cc .Add(eachComp .GetDeepCopy());
					else
						cc .Add(eachComp);
				}
			} // foreach
			return cc;
		}

		protected ArrayList CompList 
		{	get {return compList;}
		}

		#region private
	
		/// <summary>
		/// Groups the components by parent and asks each parent to check its own list.
		/// XmlValidationExceptions are collected into the first one caught via AddError, so all
		/// parents are checked before a single exception is thrown. Components with no parent are
		/// not checked. Parents are visited in Hashtable order, which is unspecified.
		/// </summary>
		private void TestDelete(ComponentCollection comps)
		{
			Hashtable hc = new Hashtable(10);
			foreach (Component target in comps)
			{
				Component par = target .Parent;
				if (par != null)
				{
					ArrayList vec = (ArrayList)hc[par];
					if (vec == null)
					{
						vec = new ArrayList(5);
						hc .Add(par, vec);
					}
					vec .Add(target);
				}
			}
			IDictionaryEnumerator enm = hc .GetEnumerator();
			XmlValidationException xve = null;
			while (enm .MoveNext())
			{
				Component key = (Component)enm .Key;
				ArrayList cc = (ArrayList)enm .Value;
				try
				{
					key .TestDelete(cc);
				}
				catch (XmlValidationException e)
				{
					if (xve == null)
					{
						xve = e;
					}
					else
					{
						xve .AddError(e);
					}
				}
			}
			if (xve != null)
			{
				throw xve;
			}
		}

		#endregion

		#endregion

		#region direct collection manipulation from project

		/// <summary>
		/// Appends through Insert, so the same before and after events fire with the index equal to
		/// the old Count.
		/// </summary>
		public void Add(Component aComponent)
		{
			int idx = compList .Count;
			this .Insert(idx, aComponent);
		}

		/// <summary>
		/// Both events share one args object with the target index. An exception thrown by a
		/// before-add handler stops the insertion.
		/// </summary>
		public void Insert(int anIndex, Component aComponent)
		{
			// send Add message here
			CompCollChangedEventArgs args = new CompCollChangedEventArgs(aComponent, anIndex);
			OnComponentBeforeAddEvent(args);
			compList .Insert(anIndex, aComponent);
			OnComponentAddedEvent(args);
		}

		/// <summary>
		/// A component that is not in the list is ignored, and no events are raised.
		/// </summary>
		public void Remove(Component aComponent)
		{
			int idx = compList .IndexOf(aComponent);
			if (idx >= 0)
				RemoveAt(idx);
		}

		public void RemoveAt(int anIndex)
		{
			// Both events receive the component and the index it held before removal.
			Component comp = this[anIndex];
			// send Remove message here
			CompCollChangedEventArgs args = new CompCollChangedEventArgs(comp, anIndex);
			OnComponentBeforeRemoveEvent(args);
			compList .RemoveAt(anIndex);
			OnComponentRemovedEvent(args);
		}

		public bool ReplaceCompColl(Component aComp)
		{
			// Returns false with no event if the collection already holds exactly aComp. A null
			// aComp empties the collection.
			if (Count != 1 || this[0] != aComp)
			{
				if (aComp == null)
					return ReplaceCompColl(new Component[0]);
				else
					return ReplaceCompColl(new Component[]{aComp});
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Elements are compared by reference and in order. Example: {A, B} replaced by {A, B}
		/// changes nothing and raises no event, while {B, A} counts as a change. On a change, null
		/// entries in newComps are dropped and the event carries the old contents as an array. No
		/// add or remove events fire on this path.
		/// </summary>
		public virtual bool ReplaceCompColl(Component[] newComps)
		{
			bool changed = true;
			if (newComps .Length == compList .Count)
			{
				changed = false;
				for (int i = 0; i < newComps .Length; i++)
				{
					if (newComps[i] != compList[i])
					{
						changed = true;
						break;
					}
				}
			}
			if (changed)
			{
				Component[] oldComps = (Component[])compList .ToArray(typeof(Component));
				compList .Clear();
				foreach (Component comp in newComps)
				{
					if (comp != null)
						compList .Add(comp);
				}
				CompCollReplacedEventArgs args = new CompCollReplacedEventArgs(oldComps);
				OnCompCollReplacedEvent(args);
			}
			return changed;
		}

		public bool Clear()
		{
			// An empty collection returns false and raises no event.
			if (compList .Count > 0)
				return ReplaceCompColl(new Component[0]);
			else
				return false;
		}

		// send messages for modifications
		protected virtual void OnComponentBeforeAddEvent(CompCollChangedEventArgs e)
		{
			// Invokes the delegates if any exist
			if (ComponentBeforeAddEvent != null)
				ComponentBeforeAddEvent(this, e);
		}

		protected virtual void OnComponentAddedEvent(CompCollChangedEventArgs e)
		{
			// Invokes the delegates if any exist
			if (ComponentAddedEvent != null)
				ComponentAddedEvent(this, e);
		}

		protected virtual void OnComponentBeforeRemoveEvent(CompCollChangedEventArgs e)
		{
			// Invokes the delegates if any exist
			if (ComponentBeforeRemoveEvent != null)
				ComponentBeforeRemoveEvent(this, e);
		}

		protected virtual void OnComponentRemovedEvent(CompCollChangedEventArgs e)
		{
			// Invokes the delegates if any exist
			if (ComponentRemovedEvent != null)
				ComponentRemovedEvent(this, e);
		}

		protected virtual void OnCompCollReplacedEvent(CompCollReplacedEventArgs e)
		{
			if (CompCollReplacedEvent != null)
				CompCollReplacedEvent(this, e);
		}
		#endregion
	}

	#region ContainerComponents

	/// <summary>
	/// The child list owned by a container component. It keeps each child's Parent in step and
	/// passes changes on to the project's top-level collection.
	/// </summary>
	public class ContainerComponents : ComponentCollection
	{
		private Component modelContainer;

		public ContainerComponents(Component aContainer)
		{
			modelContainer = aContainer;
		}

		internal override void L_Dispose()
		{
			if (!L_IsDisposed)
			{
				base.L_Dispose();
				modelContainer = null;
			}
		}

		public Component ModelContainer
		{
			get {return modelContainer;}
		}

		protected override void OnComponentBeforeAddEvent(CompCollChangedEventArgs e)
		{
			// Forwarded ContainerCollChangedEventArgs describe changes in a nested container, so
			// the component hooks run only for components actually entering this list.
			if (! (e is ContainerCollChangedEventArgs))
				e.Component .BeforeInsert(modelContainer);
			base.OnComponentBeforeAddEvent(e);
		}
		/// <summary>
		/// After the base event: if the container belongs to a project, the hierarchy is marked
		/// dirty for a direct child. When this container is not the project itself, the change is
		/// re-raised on the project's collection, tagged with this container. When it is the
		/// project and DirtyMarkerActiv is set, a CollectionMemento is recorded. For a forwarded
		/// change, e.Component.Parent is the inner container, so nested adds are recorded at
		/// project level against that container.
		/// </summary>
		protected override void OnComponentAddedEvent(CompCollChangedEventArgs e)
		{
			if (! (e is ContainerCollChangedEventArgs))
			{
				e.Component.Parent = modelContainer;
				e.Component .AfterInsert();
			}
			base.OnComponentAddedEvent(e);
			Project prnt = modelContainer .getProject();
			if (prnt != null)
			{
                if (e.Component.Parent == modelContainer)
					modelContainer .setHierarchyDirty(null);
				if (prnt != modelContainer)
				{
					ContainerCollChangedEventArgs args = new ContainerCollChangedEventArgs(e.Component, e.CompIndex, modelContainer);
					prnt.L_Components.OnComponentAddedEvent(args );
				}
				else
				{
					if (prnt .DirtyMarkerActiv)
					{
						prnt .MementoHolder .Add(new CollectionMemento(e.Component.Parent, e.Component, e.CompIndex, true));
					}
				}
			}
		}
		
		protected override void OnComponentBeforeRemoveEvent(CompCollChangedEventArgs e)
		{
			if (! (e is ContainerCollChangedEventArgs))
				e.Component .BeforeRemove();
			base.OnComponentBeforeRemoveEvent(e);
		}

		/// <summary>
		/// Mirrors the add path. Parent is cleared only at the very end, so handlers, the dirty
		/// check and the memento still see the old parent.
		/// </summary>
		protected override void OnComponentRemovedEvent(CompCollChangedEventArgs e)
		{
			if (! (e is ContainerCollChangedEventArgs))
				e.Component .AfterRemove();
			base.OnComponentRemovedEvent(e);
			Project prnt = modelContainer .getProject();
			if (prnt != null)
			{
				if (e.Component.Parent == modelContainer)
					modelContainer .setHierarchyDirty(null);
				if (prnt != modelContainer)
				{
					ContainerCollChangedEventArgs args = new ContainerCollChangedEventArgs(e.Component, e.CompIndex, modelContainer);
					prnt .L_Components .OnComponentRemovedEvent(args );
				}
				else
				{
					if (prnt .DirtyMarkerActiv)
					{
						prnt .MementoHolder .Add(new CollectionMemento(e.Component.Parent, e.Component, e.CompIndex, false));
					}
				}
			}
			e.Component.Parent = null;
		}

		/// <summary>
		/// Whole-list replacement is forwarded to the project's collection only from nested
		/// containers; no memento is recorded and the hierarchy is not marked dirty here.
		/// </summary>
		protected override void OnCompCollReplacedEvent(CompCollReplacedEventArgs e)
		{
			base.OnCompCollReplacedEvent(e);
			Project prnt = modelContainer .getProject();
			if (prnt != null && prnt != modelContainer)
			{
				ContainerCollReplacedEventArgs args = new ContainerCollReplacedEventArgs(e.Components, modelContainer);
				prnt .L_Components .OnCompCollReplacedEvent(args);
			}
		}
	}


	#endregion

	#region Delegate Definitions (needed since we need to be able to create events in C#)

	/// <summary>
	/// The component being added or removed and its index within the collection at the time of the
	/// change.
	/// </summary>
	public class CompCollChangedEventArgs : EventArgs
	{
		private Component component;
		private int cmpIndex;

		public CompCollChangedEventArgs(Component aComponent, int aCompIndex)
		{
			component= aComponent;
			cmpIndex = aCompIndex;
		}
		public Component Component
		{
			get {return component;}
		}
		public int CompIndex
		{
			get {return cmpIndex;}
		}
	}

	/// <summary>
	/// The same data, plus the nested container the change happened in, used when a change is
	/// re-raised at project level.
	/// </summary>
	public class ContainerCollChangedEventArgs : CompCollChangedEventArgs
	{
		private Component modelContainer;

		public ContainerCollChangedEventArgs(Component aComponent, int aCompIndex, Component aContainer) : base(aComponent, aCompIndex)
		{
			modelContainer = aContainer;
		}

		public Component Container
		{
			get {return modelContainer;}
		}
	}

	public class CompCollReplacedEventArgs : EventArgs
	{
		private Component[] components;
		public CompCollReplacedEventArgs(Component[] aCompList)
		{
			components = aCompList;
		}
		public Component[] Components
		{
			get {return components;}
		}
	}

	/// <summary>
	/// The previous contents of a replaced collection, plus the nested container it belongs to.
	/// </summary>
	public class ContainerCollReplacedEventArgs : CompCollReplacedEventArgs
	{
		private Component modelContainer;

		public ContainerCollReplacedEventArgs(Component[] aCompList, Component aContainer) : base(aCompList)
		{
			modelContainer = aContainer;
		}

		public Component Container
		{
			get {return modelContainer;}
		}
	}

	#endregion


}
