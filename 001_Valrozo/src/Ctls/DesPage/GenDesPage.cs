/*
 * Implements a design page that lives inside a Design window and remembers which multi-tile window
 * held it. Its state is stored in the application preferences under the path [form name, design
 * name, page name]. pageOnLoad restores state and then calls L_OnLoad. l_beforeClose saves the
 * name of the current multi-tile window under "MTWin", and lastMultiTWinName reads it back,
 * falling back to "PDesWin". l_close unregisters the page from its design and drops the design
 * reference. Subclasses override the virtual hooks to supply commands, a toolbar type, a component
 * box type and tool registration.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Ctls.TWin;
using Valrozo.Ctls.TWin;


namespace Valrozo.Ctls.DesPage
{
	/// <summary>
	/// general page of design in the image business system(page)
	/// </summary>
	public class GenDesPage : CXGenTileWin
	{
		/// <summary>
		/// Returned by preferredMultiTileWinName; lastMultiTWinName also falls back to it when the
		/// design has no parent form or no name is stored.
		/// </summary>
		private static string PREFERRED_MULTITILEWIN_NAME = "PDesWin";
		/// <summary>
		/// Set by the constructor and cleared in l_close, so after close any member that
		/// dereferences it throws.
		/// </summary>
		private Design desWin = null;
		private System.ComponentModel.IContainer components = null;


		public GenDesPage(Design aDesWin)
		{
			InitializeComponent();
			desWin = aDesWin;
			L_Init();
		}


		// INSTANCE LIFECYCLE -----------------------------------------------

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}


		/// <summary>inits members</summary>
		private void L_Init()
		{
		}


		/// <summary>
		/// Copies the caller's path before appending the page name, so [form, design] from
		/// l_beforeClose becomes [form, design, page], the same path lastMultiTWinName reads;
		/// nothing is written if the design reports no multi-tile window for this page.
		/// </summary>
		public override void saveState(ArrayList al, ICXPropStorage propStore)
		{
			ArrayList arl = new ArrayList(al);
			arl.Add(base.Name);
			//
			CXMultiTileWin mtwin = desWin.getMultiTWin(this);
			if (null != mtwin)
				propStore.setPropertyValue(arl, "MTWin", mtwin.Name);
		}



		public override void restoreState(ArrayList al, ICXPropStorage propStore)
		{
		}



		//
		// OVERRIDE CXGenTileWin ------------------
		//

		public override string preferredMultiTileWinName()
		{
			return PREFERRED_MULTITILEWIN_NAME;
		}


		public string lastMultiTWinName()
		{
			ICXPropStorage propStore = CXWinApplication.CurrentApplication.AppPreferences;
			ArrayList arl = new ArrayList(3);
			Form form = desWin.ParentForm;
			string mtWinName = PREFERRED_MULTITILEWIN_NAME;
			if (null != desWin.ParentForm)
			{
				// The key path is built the same way saveState builds it, so this reads the value
				// written there.
				arl.AddRange(new string[] { desWin.ParentForm.Name, desWin.Name, this.Name });
				//
				mtWinName = propStore.getPropertyValue(arl, "MTWin", PREFERRED_MULTITILEWIN_NAME);
			}
			return mtWinName;
		}


		// -----------------------------------
		// initializes the page
		// -----------------------------------
		public void pageOnLoad()
		{
			// The preference path needs the form name, so state is restored only when the design
			// sits in a form; L_OnLoad runs in both cases, after any restore.
			if (null != desWin.ParentForm)
			{
				ICXPropStorage propStore = CXWinApplication.CurrentApplication.AppPreferences;
				ArrayList arl = new ArrayList(3);
				arl.AddRange(new string[] { desWin.ParentForm.Name, desWin.Name });
				restoreState(arl, propStore);
			}
			//
			L_OnLoad();
		}


		public override bool l_beforeClose()
		{
			ICXPropStorage propStore = CXWinApplication.CurrentApplication.AppPreferences;
			ArrayList arl = new ArrayList(3);
			arl.AddRange(new string[] { desWin.ParentForm.Name, desWin.Name });
			// State is written before the base close logic runs.
			saveState(arl, propStore);
			//
			return base.l_beforeClose();
		}


		// l_close the designpage is released
		public override void l_close()
		{
			// The page unregisters while the design reference is still set; only after that is the
			// reference cleared.
			desWin.unregPage(this);
			desWin = null;
			//
			base.l_close();
			System.GC.Collect();
		}
		#region interface
		public virtual void L_OnLoad()
		{
		}


		/// <summary>
		/// The base hooks supply nothing (null); subclasses override them to contribute commands
		/// and UI types.
		/// </summary>
		public virtual CXCommandGroup createCommands()
		{
			return null;
		}


		public virtual Type getToolBarType()
		{
			return null;
		}


		public virtual Type getComponentBoxType()
		{
			return null;
		}


		public virtual void register(GenTool aGTool)
		{
		}


		public virtual void unregister(GenTool aGTool)
		{
		}


		public virtual void synchronize(GenTool aGTool)
		{
			// The base version lets the tool pull its state from this page.
			aGTool.synchronizeWith(this);
		}
		#endregion interface

		internal void SynchronizeActiveToolBar()
		{
			// Only the active page pushes its state to the toolbar, so inactive pages cannot
			// overwrite it.
			if (this == desWin.ActiveDesPage)
				desWin.getActiveToolBar().synchronizeWith(this);
		}

		internal void InvalidateOnTranslationChanges()
		{
			this.InnerInvalidateOnTranslationChanges();
		}


		protected Design DesignWin
		{
			get
			{
				return desWin;
			}
		}


		// invalidate all sub parts from page
		protected virtual void InnerInvalidateOnTranslationChanges()
		{
			// Passing true also invalidates the child controls, so every part repaints with the
			// new translation.
			this.Invalidate(true);
		}
	}
}
