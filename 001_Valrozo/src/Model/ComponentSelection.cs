namespace Valrozo.Model
{
	/// <summary>
	/// Component collection that also tracks a main index, which is -1 when no main component is
	/// set.
	/// </summary>
	public class ComponentSelection : ComponentCollection
	{
		private int		mainIndex = -1;

		public ComponentSelection() : base()
		{
		}

		public int MainIndex
		{
			get { return mainIndex; }
			set
			{
				if (mainIndex != value)
				{
					// The setter does not check the range; MainComponent indexes with it directly.
					mainIndex = value;
				}
			}
		}

		public Component MainComponent
		{
			get
			{
				if (mainIndex >= 0) return this[mainIndex];
				else return null;
			}
		}

		/// <inherited />
		public override bool ReplaceCompColl ( Component[] newComps )
		{
			int oldMainIndex = mainIndex;
			// A non-empty replacement makes the first component the main one; an empty or null one
			// clears it.
			if (newComps != null && newComps.Length > 0) mainIndex = 0;
			else mainIndex = -1;
			// Set the components in the comp collection
			bool retVal = base.ReplaceCompColl ( newComps );
			// Special case: If the references are identic, no module changed occurred
			// But still the main index may have changed
			// In that case we fire a collection replaced event to pass the new main index
			if (!retVal && oldMainIndex != mainIndex)
			{
				Component[] args = (Component[])CompList.ToArray(typeof(Component));
				CompCollReplacedEventArgs eArgs = new CompCollReplacedEventArgs ( args );
				OnCompCollReplacedEvent(eArgs);
				retVal = true;
			}
			return retVal;
		}

		/// <summary> Adjusts the current mainIndex on adding AFTER the component gets added</summary>
		/// Note: It naturally also fires the event CollectionChanged
		protected override void OnComponentAddedEvent(CompCollChangedEventArgs e)
		{
			// The first added component becomes main when none was set before.
			if (mainIndex < 0) mainIndex = 0;
			base.OnComponentAddedEvent(e);
		}

		/// <summary> Adjusts the current mainIndex on removing AFTER the component gets removed</summary>
		/// Note: It naturally also fires the event CollectionChanged
		protected override void OnComponentRemovedEvent(CompCollChangedEventArgs e)
		{
			// When the last item is removed the main index moves to the new last item, and to -1
			// when the collection becomes empty.
			if (mainIndex >= Count) mainIndex = Count-1;
			base.OnComponentRemovedEvent(e);
		}

		/// <summary> Adjusts the current mainIndex on replacing BEFORE the components get replaced, if necessary</summary>
		/// Note: It naturally also fires the event CollectionChanged
		protected override void OnCompCollReplacedEvent(CompCollReplacedEventArgs e)
		{
			// With zero or one component the main index is -1 or 0; otherwise an out-of-range
			// index is reset to 0.
			if (Count <= 1) mainIndex = Count-1;
			else if (mainIndex < 0 || mainIndex >= Count) mainIndex = 0;
			base.OnCompCollReplacedEvent(e);
		}
	}
}
