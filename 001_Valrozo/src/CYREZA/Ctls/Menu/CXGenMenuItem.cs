/*
 * A Windows Forms menu item that can be bound to a command element. Assigning CmdElement copies
 * the command's text and enabled state onto the item and subscribes to its property-change event.
 * After that, each change is applied by reflection: the item's public property whose name matches
 * the event key is set to the new value. While the item is bound, the Text and Enabled getters
 * read from the command rather than from the stored menu state, but their setters write only to
 * the underlying MenuItem. L_Dispose drops the subscription once, and the separator and child-item
 * members here are overridable defaults that do nothing.
 */
using System;
using System.Windows.Forms;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.CYREZA.Ctls.Menu
{
	public class CXGenMenuItem : System.Windows.Forms.MenuItem, ICXGenMenuItem
	{
		
		private bool l_Visible;
		private bool m_disposed;
		
		private CXCommandElement cmdElement = null;
		
		public CXGenMenuItem ()
		{
			l_Visible = true;
			m_disposed = false;
		}
		
		protected bool IsL_Disposed
		{
			get {return m_disposed;}
		}
		
		/// <summary>
		/// The body runs only once. Unhooking the handler matters because the command element
		/// otherwise keeps a reference to this item and keeps calling it.
		/// </summary>
		virtual internal void L_Dispose ()
		{
			if (! m_disposed)
			{
				if (cmdElement != null)
				{
					cmdElement.CommandPropertyChangedEvent -= new
						CXCommandPropertyChangedEventHandler (this.OnCommandPropChanged);
					
					cmdElement = null;
				}
				m_disposed = true;
			}
		}
		
		
		public CXGenMenuItem (string name, EventHandler evh): base (name, evh)
		{
			l_Visible = true;
		}
		
		/// <summary>
		/// The requested value is kept in l_Visible and also pushed to MenuItem.Visible; the getter
		/// returns the stored flag, not the MenuItem's.
		/// </summary>
		virtual public bool L_Visible
		{
			set
				{
					l_Visible = value;
					Visible = l_Visible;
				}
			
			get
				{
					return l_Visible;
				}
			
		}
		
		virtual public CXCommandElement CmdElement
		{
			get {return cmdElement;}
			// The previous command is unhooked before it is replaced, so an item rebound several
			// times receives change events only from its current command. Assigning null only
			// unbinds and leaves the text and enabled state as they were.
			set
				{
					if(cmdElement != null) cmdElement.CommandPropertyChangedEvent
						-= new CXCommandPropertyChangedEventHandler (this.OnCommandPropChanged);
					
					cmdElement = value;
					
					if (cmdElement != null)
					{
						// bind properties ...
						// ... text
						Text = cmdElement.Text;
						// ... enabled
						Enabled = cmdElement.isEnabled ();
						
						cmdElement.CommandPropertyChangedEvent += new
							CXCommandPropertyChangedEventHandler (this.OnCommandPropChanged);
					}
				}
		}
		
		new
		public string Text
		{
			get
			{
				if (CmdElement != null)
				{
					// A composite command flagged IsGroupDepend shows its GroupText instead of its
					// own Text.
					CXCompositeCommand cmd = cmdElement as CXCompositeCommand;
					if (cmd != null && cmd.IsGroupDepend)
						return cmd.GroupText;
					else
						return CmdElement.Text;
				}
				else
					return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}
		
		new
		public bool Enabled
		{
			get
			{
				if (CmdElement != null)
					return CmdElement.isEnabled ();
				else
					return base.Enabled;
			}
			set
			{
				base.Enabled = value;
			}
		}
		
		virtual public bool isSeparator ()
		{
			return false;
		}
		
		virtual public void genAddLItem (int anIndex, CXGenMenuItem anL_Item)
		{
		}
		
		virtual public void genRemoveLItem (CXGenMenuItem anL_Item)
		{
		}
		
		/// <summary>
		/// Looks up a public property named cea.Key on the runtime type and assigns NewValue to it.
		/// Keys that match no property are ignored, and the value must be assignable to that
		/// property's type.
		/// </summary>
		private void OnCommandPropChanged (object sender, CXCommandPropertyChangedEventArgs cea)
		{
			System.Reflection.PropertyInfo pInfo =
				this.GetType().GetProperty (cea.Key);
			
			if (pInfo != null) pInfo.SetValue (this, cea.NewValue, new object[0]);
		}
		
		/// <summary>
		/// The explicit interface member exposes the base MenuItems collection to callers that hold
		/// only the interface.
		/// </summary>
		MenuItemCollection ICXGenMenuItem.MenuItems
		{
			get { return this.MenuItems; }
		}
		
	}
}
