/*
 * Holds the shared state of a command shown in menus and toolbars: name, display text, abbreviated
 * text, description, image name, an enabled flag and several toolbar layout flags. Each public
 * setter raises CommandPropertyChangedEvent through firePropertyChanged with a key string and the
 * old and new values when the value really changes, so listeners can update their controls;
 * assigning the current value raises nothing. The effective enabled state combines the element's
 * own flag with the isEnabled result of its parent group, when one is set. The parent group is
 * assigned through the internal ParentGroup property and is asked to recheck its separators
 * whenever Visible changes.
 */
using System;
using System.Windows.Forms;


namespace Valrozo.CYREZA.Cmd
{


	public class CXCommandElement
	{




		/// <summary>
		/// Keep name and shortDesc non-null: their setters call Equals on the stored value, which
		/// would throw once it is null.
		/// </summary>
		private string name;
		private string text;
        /// <summary>
        /// Not set in the constructor, so AbbriviatedText returns null until it is assigned.
        /// </summary>
        private string m_abbrText;
		private string shortDesc;
		/// <summary>
		/// Only the element's own flag; isEnabled also folds in the parent group, and subclasses
		/// can read or write this field directly without raising an event.
		/// </summary>
		protected bool enabled;
		private bool forToolbar;
		private bool visibleOnTB;
		private bool m_autoToolTip;
		private bool isVisibilityChangable;
		private CXCommandGroup parentGroup;
		private string m_imageName;
		private bool doToolBarRightAlign;
		private bool disposed;
		private bool toolBarVisibilityOnEnabled;

		public CXCommandElement()
		{
			name				= "";
			text				= "";
			shortDesc			= "";
			enabled				= true;
			forToolbar			= true;
			visibleOnTB			= true;
			m_autoToolTip		= true;
			parentGroup			= null;
			m_imageName			= "";
			doToolBarRightAlign	= false;
            isVisibilityChangable = true;
			toolBarVisibilityOnEnabled = false;
			disposed			= false;
		}

		#region CXnIDisposable
		protected bool L_IsDisposed
		{
			get { return disposed;}
		}

		/// <summary>
		/// Only marks the element disposed; overrides test L_IsDisposed first and call this last,
		/// so their own cleanup runs once.
		/// </summary>
		public virtual void L_Dispose()
		{
			if(!L_IsDisposed)
			{
				disposed = true;
			}
		}
		#endregion

		//Accessors-------------------------------------------------------

		public string Name
		{
			get { return name;}
			set 
			{
				if(!name.Equals(value))
				{
					string oldV= name;
					name= value;
					firePropertyChanged("Name", oldV, name);
				}
			}
		}	

		public virtual string Text
		{
			get { return text;}
			set 
			{
				if(text != value)
				{
					string oldV= text;
					text= value;
					firePropertyChanged("Text", oldV, text);
				}
			}
		}
        public virtual string AbbriviatedText
                {
                        get { return m_abbrText; } 
                        set 
                        {
                                if(m_abbrText!= value) 
                                { 
                                        string oldV= m_abbrText; 
                                        m_abbrText= value;
                                        // A null value is stored as is, and BreakText is skipped
                                        // because it would throw on null.
                                        if(m_abbrText!= null)
                                        {
                                                // The stored text differs from the assigned one when
                                                // it wraps, so the comparison above runs against the
                                                // wrapped form; assigning "Open recent file list"
                                                // twice raises the event both times.
                                                m_abbrText= BreakText(m_abbrText);
                                        }
                                        // Listeners must match the key "AbbrText", not the
                                        // property name.
                                        firePropertyChanged("AbbrText", oldV, m_abbrText);
                                }
                        }
                }

		public string ImageName
		{
			get{ return m_imageName;}
			set
			{
				if(m_imageName!= value)
				{
					string oldValue= m_imageName;
					m_imageName= value;
					firePropertyChanged("ImageName", oldValue, m_imageName);
				}
			}
		}

		public string ShortDesc
		{
			get { return shortDesc;}
			set 
			{
				if(!shortDesc.Equals(value))
				{
					string oldV= shortDesc;
					shortDesc= value;
					firePropertyChanged("ShortDesc", oldV, shortDesc);
				}
			}
		}
 		public virtual bool isEnabled()
		{
			 
			// True only when both this flag and the parent's effective state are true, so
			// disabling a group disables its elements without touching their own flags.
			if( ParentGroup != null )	return( enabled && ParentGroup.isEnabled() );
			else						return( enabled );
		}

		public virtual void setEnabled( bool ena )
		{
			// This compares against the own flag. While the parent group is disabled,
			// setEnabled(false) therefore still clears the own flag.
			bool oldV= enabled;
			// The event carries the own flag's old and new values, not the isEnabled result.
			if(oldV != ena)
			{
				enabled = ena;
				firePropertyChanged("Enabled", oldV, ena);
			}
				
		}

		public bool ForToolbar
		{
			get{ return forToolbar;}
			set
			{
				if(forToolbar != value)
				{
					bool oldValue= forToolbar;
					forToolbar= value;
					firePropertyChanged("ForToolbar", oldValue, forToolbar);
				}
			}
		}
       
		public virtual bool Visible
		{
			get{ return visibleOnTB;}
			set
			{
				if(visibleOnTB!= value)
				{
					bool oldValue= visibleOnTB;
					visibleOnTB= value;
					firePropertyChanged("Visible", oldValue, visibleOnTB);
					// Listeners see the change first, then the group rechecks separators against
					// the new visibility.
					if(parentGroup != null)
					{
						parentGroup.CheckHasSeparators();
					}
				}
			}
		}

		public bool AutoToolTip
		{
			get{ return m_autoToolTip;}
			set
			{
				if(m_autoToolTip != value)
				{
					bool oldValue= m_autoToolTip;
					m_autoToolTip= value;
					firePropertyChanged("AutoToolTip", oldValue, m_autoToolTip);
				}
			}
		}

        public bool DoToolBarRightAlign
        {
            get { return doToolBarRightAlign; }
            set
            {
                if (doToolBarRightAlign != value)
                {
                    bool oldV = doToolBarRightAlign;
                    doToolBarRightAlign = value;
                    firePropertyChanged("DoToolBarRightAlign", oldV, doToolBarRightAlign);
                }
            }
        }
               
		public bool VisibleOnTBChangeable
		{
			get{ return isVisibilityChangable;}
			set
			{
				if(isVisibilityChangable != value)
				{
					bool oldValue= isVisibilityChangable;
					isVisibilityChangable= value;
					firePropertyChanged("VisibleOnTBChangeable", oldValue, isVisibilityChangable);
				}
			}
		}
		public bool ChaTBVisibilityOnEnabled
		{
			get { return toolBarVisibilityOnEnabled;}
			set 
			{
				if(toolBarVisibilityOnEnabled != value)
				{
					bool oldV= toolBarVisibilityOnEnabled;
					toolBarVisibilityOnEnabled= value;
					firePropertyChanged("ChaTBVisibilityOnEnabled", oldV, toolBarVisibilityOnEnabled);
				}
			}
		}
		
		/// <summary>
		/// Has no change event; the group that owns the element sets it.
		/// </summary>
		internal CXCommandGroup ParentGroup
		{
			get{ return parentGroup;}
			set{ parentGroup= value;}
		}
        		
		/// <summary>
		/// This version checks only itself with an exact, case-sensitive match; a null aName
		/// returns null.
		/// </summary>
		public virtual CXCommandElement GetElement(string aName)
		{
			if(Name.Equals(aName))   return this;
			else					return null;
		}

		/// <summary>
		/// An element that is not composite never matches, so it always returns null.
		/// </summary>
		public virtual CXCommandElement GetRefObjElement(object anObject)
		{
			return null;
		}
		/// <summary>
		/// Wraps text at spaces so each line stays near 12 characters: "Open recent file list"
		/// gives "Open" (4), " recent" (11), then "file" would make 15, so a newline starts "file
		/// list".
		/// </summary>
		private string BreakText(string aText)
		{
			string text= aText;
			string[] tokens= text.Split(' ');
			System.Text.StringBuilder res= new System.Text.StringBuilder();
			int count=0;
			for(int i=0; i< tokens.Length; i++)
			{
				// The space is not counted in this test, so a line can reach 13 characters, and
				// the count > 0 condition keeps a word longer than 12 whole on its own line
				// instead of adding an empty line.
				if(count> 0 && (count+ tokens[i].Length)> 12)
				{
					res.Append('\n');
					count=0;
				}
				else if(count>0)
				{
					res.Append(' ');
					count+=1;
				}
				res.Append(tokens[i]);
				count+= tokens[i].Length;
			}
			return res.ToString();
		}
		                     
        #region Events

		public event CXCommandPropertyChangedEventHandler CommandPropertyChangedEvent;

		protected virtual void OnCommandPropertyChangedEvent(CXCommandPropertyChangedEventArgs e)
		{
			// With no subscribers nothing happens.
			if ( CommandPropertyChangedEvent != null)
				CommandPropertyChangedEvent(this, e);
		}

		//wird von der Herkunftsklasse (Child) aufgerufen; ruft alle EVH auf
		internal void firePropertyChanged(string key, object oldVal, object newVal)
		{
			// Goes through the virtual OnCommandPropertyChangedEvent, so a subclass override sees
			// every property change before, or instead of, the subscribers.
			OnCommandPropertyChangedEvent(new CXCommandPropertyChangedEventArgs(key, oldVal, newVal));
		}

        #endregion
    }
}
