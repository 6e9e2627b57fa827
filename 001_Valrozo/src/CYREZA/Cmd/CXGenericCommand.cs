/*
 * Extends the command element with what a menu or toolbar item needs to show and run: checked
 * state, small icon, a Shortcut value and a separate Keys value, display style, overflow behavior
 * and a toolbar group name. Its setters follow the base pattern and report changes through
 * firePropertyChanged. perform is the action hook; here it does nothing, and concrete commands
 * override it.
 */
using System.Windows.Forms;
using System.Drawing;

using Valrozo.CYREZA.Ctls.Menu;


namespace Valrozo.CYREZA.Cmd
{
	public abstract class CXGenericCommand : CXCommandElement
	{
		private bool isChecked;
		private Image smallIcon;
		private Shortcut shCut;
		/// <summary>
		/// Cache for the displayed shortcut text, filled on first read of ShortCutStr.
		/// </summary>
		private string shCutStr = null;
		private Keys m_shortcutKeys;
		ToolStripItemDisplayStyle m_displayStyle;
		ToolStripItemOverflow m_overflow;
		private string m_toolbarGroupName;


		public CXGenericCommand()
		{
			isChecked 		= false;
			smallIcon 		= null;
			// The commands start with no shortcut, no icon and no display style; overflow defaults
			// to AsNeeded.
			shCut 			= System.Windows.Forms.Shortcut.None;
			m_displayStyle	= ToolStripItemDisplayStyle.None;
			m_overflow		= ToolStripItemOverflow.AsNeeded;
		}

		public override void L_Dispose()
		{
			if(!L_IsDisposed)
			{
				base.L_Dispose();
			}
		}

		public Image SmallIcon
		{
			get { return smallIcon;}
			set 
			{
				if(smallIcon != value)
				{
					Image oldV= smallIcon;
					smallIcon= value;
					firePropertyChanged("SmallIcon", oldV, smallIcon);

				}
			}
		}

		public Shortcut Shortcut
		{
			get { return shCut;}
			set 
			{
				if(shCut!= value)
				{
					Shortcut oldV= shCut;
					shCut= value;
					firePropertyChanged("Shortcut", oldV, shCut);
				}
			}
		}
		public string ShortCutStr
		{
			get
			{
				// Computed once on first read and then kept, so a later change to Shortcut does
				// not change this text.
				if(shCutStr == null)
					shCutStr = CXMenuPainter.Inst.TranslateShortCut(Shortcut);
				return shCutStr;
			}
		}

		public bool Checked
		{
			get{ return isChecked;}
			set
			{
				if(isChecked!= value)
				{
					bool oldValue= isChecked;
					isChecked= value;
					firePropertyChanged("Checked", oldValue, isChecked);
				}
			}
		}
		
		public Keys ShortcutKeys
		{
			get{ return m_shortcutKeys;}
			// Unlike the other setters, this one raises the event on every assignment, even when
			// the value is the same.
			set{Keys oldV= m_shortcutKeys; m_shortcutKeys= value; firePropertyChanged("ShortcutKeys", oldV, m_shortcutKeys);}
		}

		public ToolStripItemDisplayStyle DisplayStyle
		{
			get{ return m_displayStyle;}
			set
			{
				if(m_displayStyle!= value)
				{
					ToolStripItemDisplayStyle oldV= m_displayStyle;
					m_displayStyle= value;
					firePropertyChanged("DisplayStyle", oldV, m_displayStyle);
				}
			}
		}
		public ToolStripItemOverflow Overflow
		{
			get{ return m_overflow;}
			set
			{
				if(m_overflow!= value)
				{
					ToolStripItemOverflow oldV= m_overflow;
					m_overflow= value;
					firePropertyChanged ("Overflow", oldV, m_overflow);
				}
			}
		}
		
		public string ToolbarGroupName
		{
			get
			{
				// An unset or empty group name falls back to Name: a command named "cmdSave" with
				// no group name reports "cmdSave".
				if(string.IsNullOrEmpty(m_toolbarGroupName))
				{
					return Name;
				}
				else	return m_toolbarGroupName;
			}
			set{m_toolbarGroupName= value;}
		}

		public virtual bool IsComposite
		{
			// Always false here; subclasses may override it.
			get{ return false;}
		}

		public virtual void perform()
		{
			
		}
	}
}
