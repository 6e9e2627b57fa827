using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace Valrozo.CYREZA.PropStore
{
	/// <summary>
	/// The CXStatePersistCompGroup implements a static group of
	/// ICXStatePersistComp objects. It can add/remove objects at
	/// runtime, but cannot be modified while saving or restoring 
	/// a given state.
	/// </summary>
	public class CXStatePersistCompGroup : IEnumerable, ICXStatePersistComp
	{
		/// <summary>
		/// List of ICXStatePersistComp objects.
		/// </summary>
		private ArrayList compList;

		/// <summary>
		/// Handlers of the BeforeSaveEvent.
		/// </summary>
		private CXPersistCompEventHandler beforeSaveHandler;

		/// <summary>
		/// Handlers of the AfterSaveEvent.
		/// </summary>
		private CXPersistCompEventHandler afterSaveHandler;

		/// <summary>
		/// Handlers of the BeforeRestoreEvent.
		/// </summary>
		private CXPersistCompEventHandler beforeRestoreHandler;

		/// <summary>
		/// Handlers of the AfterRestoreEvent.
		/// </summary>
		private CXPersistCompEventHandler afterRestoreHandler;

		/// <summary>
		/// BeforeSaveEvent event.
		/// </summary>
		public event CXPersistCompEventHandler BeforeSaveEvent
		{
			// The add and remove accessors lock on this instance, so subscriptions from several
			// threads do not lose handlers; raising the events takes no lock.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				beforeSaveHandler += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				beforeSaveHandler -= value;
			}
		}

		/// <summary>
		/// AfterSaveEvent event.
		/// </summary>
		public event CXPersistCompEventHandler AfterSaveEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				afterSaveHandler += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				afterSaveHandler -= value;
			}
		}

		/// <summary>
		/// BeforeRestoreEvent event.
		/// </summary>
		public event CXPersistCompEventHandler BeforeRestoreEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				beforeRestoreHandler += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				beforeRestoreHandler -= value;
			}
		}

		/// <summary>
		/// AfterRestoreEvent event.
		/// </summary>
		public event CXPersistCompEventHandler AfterRestoreEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				afterRestoreHandler += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				afterRestoreHandler -= value;
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public CXStatePersistCompGroup()
		{
			// Order of addition is the order in which children are saved and restored.
			compList = new ArrayList();
		}

		/// <summary>
		/// Adds a given object to this group.
		/// The ICXStatePersistComp object must not be null.
		/// </summary>
		/// <param name="aComp">The ICXStatePersistComp object to be added.</param>
		public void addComp(ICXStatePersistComp aComp)
		{
			compList.Add(aComp);
		}

		/// <summary>
		/// Adds a given array of ICXStatePersistComp objects to this group.
		/// The array must not be null and must not contain any null values.
		/// </summary>
		/// <param name="aCompArray">The array of ICXStatePersistComp objects.</param>
		/// <exception cref="System.ArgumentNullException"/>
		public void addComps(ICXStatePersistComp[] aCompArray)
		{
			// AddRange throws ArgumentNullException for a null array, but null elements are stored
			// and only fail later when saveState or restoreState reaches them.
			compList.AddRange(aCompArray);
		}

		/// <summary>
		/// Removes a given ICXStatePersistComp object from this group.
		/// This method does not throw an exception if the given object is not contained
		/// in this group.
		/// </summary>
		/// <param name="aComp">The ICXStatePersistComp object to be removed.</param>
		public void removeComp(ICXStatePersistComp aComp)
		{
			// Removes only the first matching entry; a component added twice stays in the group
			// once.
			compList.Remove(aComp);
		}

		#region IEnumerable Members

		/// <summary>
		/// Implementation of IEnumerable.
		/// Provides an enumerator for the list of child comps.
		/// </summary>
		/// <returns>An IEnumerator object that can be used to enumerate through the list of child comps.</returns>
		public IEnumerator GetEnumerator()
		{
			// Changing the group while this enumerator is in use, including from a save or restore
			// event handler, makes ArrayList throw InvalidOperationException.
			return compList.GetEnumerator();

		}
		#endregion

		#region ICXStatePersistComp Members

		/// <summary>
		/// ICXStatePersistComp implementation.
		/// Implements a CompGroup strategy by calling saveState for all child comps.
		/// </summary>
		/// <param name="al">See ICXStatePersistComp for details.</param>
		/// <param name="appPref">See ICXStatePersistComp for details.</param>
		public void saveState(ArrayList al, ICXPropStorage appPref)
		{
			// The same args object, sharing the caller's path list, is passed to both the before
			// and after events, so changes a handler makes to the path are seen by every child.
			CXCompSaveEventArgs eSave = new CXCompSaveEventArgs(al);

			//BeforeSaveEvent event
			OnBeforeSave(eSave);

			// If a child throws, the remaining children are skipped and AfterSaveEvent is not
			// raised.
			foreach (ICXStatePersistComp persistComp in compList)
				persistComp.saveState(al, appPref);

			//AfterSaveEvent event
			OnAfterSave(eSave);
		}

		/// <summary>
		/// ICXStatePersistComp implementation.
		/// Implements a CompGroup strategy by calling restoreState for all child comps.
		/// </summary>
		/// <param name="al">See ICXStatePersistComp for details.</param>
		/// <param name="appPref">See ICXStatePersistComp for details.</param>
		public void restoreState(ArrayList al, ICXPropStorage appPref)
		{
			CXCompSaveEventArgs eSave = new CXCompSaveEventArgs(al);

			//BeforeRestoreEvent event
			OnBeforeRestore(eSave);

			// Children restore in the same order they were saved; a child that throws stops the
			// loop and suppresses AfterRestoreEvent.
			foreach (ICXStatePersistComp persistComp in compList)
				persistComp.restoreState(al, appPref);

			//AfterRestoreEvent event
			OnAfterRestore(eSave);

		}

		#endregion

		/// <summary>
		/// The BeforeSave event handler.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnBeforeSave(CXCompSaveEventArgs e)
		{
			// Reads the field without the accessor lock, so a handler removed concurrently may
			// still be called once.
			if (beforeSaveHandler != null) beforeSaveHandler(this, e);
		}

		/// <summary>
		/// The AfterSave event handler.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnAfterSave(CXCompSaveEventArgs e)
		{
			if (afterSaveHandler != null) afterSaveHandler(this, e);
		}

		/// <summary>
		/// The BeforeRestore event handler.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnBeforeRestore(CXCompSaveEventArgs e)
		{
			if (beforeRestoreHandler != null) beforeRestoreHandler(this, e);
		}

		/// <summary>
		/// The AfterRestore event handler.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnAfterRestore(CXCompSaveEventArgs e)
		{
			if (afterRestoreHandler != null) afterRestoreHandler(this, e);
		}
	}
}
