/*
 * Tracks whether an image differs from its loaded state, combining a caller-set base flag with an
 * orientation kept as the current positions of the original top-left and top-right corners. Every
 * mutator records Dirty first and raises DirtyStatusChanged only when the combined value changes,
 * so listeners see transitions rather than each operation. Reset restores the initial state under
 * the same rule.
 */
namespace Valrozo.Ctls.ImageDevice
{
	using System;
	using System.Windows.Forms;

	using Valrozo.CYREZA;
	using Valrozo.CYREZA.Cmd;

	using Valrozo.Ctls.TWin;
	using Valrozo.Ctls.DesPage;

	using Valrozo.Ctls.ImageDevice.Cmd;


	public class ImageDirtyStatus
	{
		#region [ Events ]
		/// <summary>
		/// Corners listed clockwise; rotations step one place along this cycle.
		/// </summary>
		private enum CxRectLoc { TopLeft, TopRight, BottomRight, BottomLeft }

		event EventHandler l_dsCh;
		public event EventHandler DirtyStatusChanged
		{
			// Synchronized instance accessors lock the object, so concurrent subscribes and
			// unsubscribes do not lose handlers.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]	
			add { l_dsCh += value;  }

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]	
			remove { l_dsCh -= value;  }
		}
		#endregion [ Events ]

		#region [ Data ]
		bool l_baseDirty;
		/// <summary>
		/// Two corners are enough to identify the orientation, since every rotation or flip sends
		/// them to a distinct ordered pair.
		/// </summary>
		CxRectLoc l_topLeftLoc;
		CxRectLoc l_topRightLoc;
		#endregion [ Data ]

		public ImageDirtyStatus()
		{
			L_Init();
		}

		private void L_Init()
		{
			l_baseDirty		= false;
			l_topLeftLoc	= CxRectLoc.TopLeft;
			l_topRightLoc	= CxRectLoc.TopRight;
		}
	
		public void Reset()
		{
			bool oldDirty = Dirty;

			// State is reinitialised before the comparison so that an orientation-only dirty state
			// also fires the event.
			L_Init();

			if (oldDirty != Dirty) 
			{
				FireDirtyStatusChangedEvent();
			}
		}

		public bool Dirty
		{
			get
			{ 
				// Example: four DoRotLeft calls bring both corners home, so Dirty returns to false
				// unless the base flag is set.
				return 
					l_baseDirty || 
					l_topLeftLoc != CxRectLoc.TopLeft || 
					l_topRightLoc != CxRectLoc.TopRight; 
			}
		}

		public void SetBaseDirty(bool aValue)
		{
			bool oldDirty = Dirty;
			l_baseDirty = aValue;

			if (Dirty != oldDirty) 
			{
				FireDirtyStatusChangedEvent();
			}
		}

		public void DoRotLeft()
		{
			bool oldDirty = Dirty;
			// From the start, TopLeft moves to BottomLeft and TopRight to TopLeft, so Dirty
			// becomes true and the event fires.
			l_topLeftLoc	= RotatePointLeft(l_topLeftLoc);
			l_topRightLoc	= RotatePointLeft(l_topRightLoc);
			if (Dirty != oldDirty) 
			{
				FireDirtyStatusChangedEvent();
			}
		}
		private CxRectLoc RotatePointLeft(CxRectLoc aLoc)
		{
			CxRectLoc loc = aLoc;
			switch (aLoc)
			{
				case CxRectLoc.TopLeft: loc = CxRectLoc.BottomLeft; break;
				case CxRectLoc.TopRight:loc = CxRectLoc.TopLeft; break;
				case CxRectLoc.BottomRight:loc = CxRectLoc.TopRight; break;
				case CxRectLoc.BottomLeft:loc = CxRectLoc.BottomRight; break;
			} // switch
			return loc;
		}

		public void DoRotRight()
		{
			bool oldDirty = Dirty;
			l_topLeftLoc	= RotatePointRight(l_topLeftLoc);
			l_topRightLoc	= RotatePointRight(l_topRightLoc);
			if (Dirty != oldDirty) 
			{
				FireDirtyStatusChangedEvent();
			}
		}
		private CxRectLoc RotatePointRight(CxRectLoc aLoc)
		{
			CxRectLoc loc = aLoc;
			switch (aLoc)
			{
				case CxRectLoc.TopLeft:		loc = CxRectLoc.TopRight; break;
				case CxRectLoc.TopRight:	loc = CxRectLoc.BottomRight; break;
				case CxRectLoc.BottomRight:	loc = CxRectLoc.BottomLeft; break;
				case CxRectLoc.BottomLeft:	loc = CxRectLoc.TopLeft; break;
			} // switch
			return loc;
		}

		public void DoFlipHorizontal()
		{
			bool oldDirty = Dirty;
			// A second horizontal flip swaps both corners back, clearing orientation dirtiness.
			l_topLeftLoc	= FlipPointHor(l_topLeftLoc);
			l_topRightLoc	= FlipPointHor(l_topRightLoc);
			if (Dirty != oldDirty) 
			{
				FireDirtyStatusChangedEvent();
			}
		}
		private CxRectLoc FlipPointHor(CxRectLoc aLoc)
		{
			CxRectLoc loc = aLoc;
			switch (aLoc)
			{
				case CxRectLoc.TopLeft:		loc = CxRectLoc.TopRight; break;
				case CxRectLoc.TopRight:	loc = CxRectLoc.TopLeft; break;
				case CxRectLoc.BottomRight:	loc = CxRectLoc.BottomLeft; break;
				case CxRectLoc.BottomLeft:	loc = CxRectLoc.BottomRight; break;
			} // switch
			return loc;
		}

		public void DoFlipVertical()
		{
			bool oldDirty = Dirty;
			l_topLeftLoc	= FlipPointVer(l_topLeftLoc);
			l_topRightLoc	= FlipPointVer(l_topRightLoc);
			if (Dirty != oldDirty) 
			{
				FireDirtyStatusChangedEvent();
			}
		}
		private CxRectLoc FlipPointVer(CxRectLoc aLoc)
		{
			CxRectLoc loc = aLoc;
			switch (aLoc)
			{
				case CxRectLoc.TopLeft:		loc = CxRectLoc.BottomLeft; break;
				case CxRectLoc.TopRight:	loc = CxRectLoc.BottomRight; break;
				case CxRectLoc.BottomRight:	loc = CxRectLoc.TopRight; break;
				case CxRectLoc.BottomLeft:	loc = CxRectLoc.TopLeft; break;
			} // switch
			return loc;
		}
		private void FireDirtyStatusChangedEvent()
		{
			// The delegate is null when no handler is subscribed.
			if (l_dsCh != null)
			{
				l_dsCh(this, EventArgs.Empty);
			} // if
		}
	}
}
