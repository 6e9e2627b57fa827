/*
 * Base for design pages that keep their own component selection alongside the application-wide
 * selection. Local changes reach the global selection only while the page contains focus, and each
 * change to the local selection repaints the page. At construction the page binds to the project
 * current at that moment and subscribes to its component and display events; l_close must be
 * called to undo those subscriptions and release the selection. Project handlers here are mostly
 * empty hooks for subclasses, except that removals prune the local selection.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using Valrozo.Ctls.TWin;
using Valrozo.CYREZA.PropStore;
using Valrozo.Ctls.DesPage.Edit.XML;
using Valrozo.Model;

namespace Valrozo.Ctls.DesPage
{
	public class GenDesPageWithSelection : GenDesPage, I_CanSelectComps, I_ComponentSelectionController
	{
		/// <summary>
		/// Captured at construction and kept until l_close, so the page keeps reporting on this
		/// project even if another becomes current.
		/// </summary>
		private Project					m_project;
		private ComponentSelection		m_selectedComps;

		private System.ComponentModel.IContainer components = null;

		public GenDesPageWithSelection( Design aDesWin )
			: base( aDesWin )
		{
			InitializeComponent();

			// The three styles together give a double-buffered, fully user-painted surface, which
			// keeps the Refresh calls on each selection change from flickering.
			SetStyle( ControlStyles.OptimizedDoubleBuffer, true );
			SetStyle( ControlStyles.UserPaint, true );
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );

			L_Init();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
		#region Administrative methods

		private void L_Init()
		{
			m_selectedComps			= new ComponentSelection();
			m_selectedComps.ComponentAddedEvent   	+= new ComponentAddedEventHandler( OnCmpAdded_selComps );
			m_selectedComps.ComponentRemovedEvent 	+= new ComponentRemovedEventHandler( OnCmpRemoved_selComps );
			m_selectedComps.CompCollReplacedEvent 	+= new CompCollReplacedEventHandler( OnCmpCollReplaced_selComps );

			m_project = Valrozo.Main.ProjHandler.Inst.CurrentProject;

			RegProjectComps();
		}

		/// <summary>
		/// The project's events hold references to this page, so each handler added here must be
		/// removed by UnregProjectComps in l_close for the page to be released.
		/// </summary>
		private void RegProjectComps()
		{
			m_project.L_Components.ComponentAddedEvent   		+= new ComponentAddedEventHandler( OnCmpAdded_modelComps );
			m_project.L_Components.ComponentRemovedEvent 		+= new ComponentRemovedEventHandler( OnCmpRemoved_modelComps );
			m_project.ComponentPropertyChangedEvent 			+= new ComponentPropertyChangedEventHandler( OnCmpPropCha_proj );
			m_project.ComponentDisplayNameChangedEvent 			+= new ComponentDisplayElementChangedEventHandler( OnCmpDisplayNameCha_proj );
			m_project.ComponentTitelChangedEvent 				+= new ComponentDisplayElementChangedEventHandler( OnCmpDisplayTitelCha_proj );
		}

		private void UnregProjectComps()
		{
			m_project.L_Components.ComponentAddedEvent   		-= new ComponentAddedEventHandler( OnCmpAdded_modelComps );
			m_project.L_Components.ComponentRemovedEvent 		-= new ComponentRemovedEventHandler( OnCmpRemoved_modelComps );
			m_project.ComponentPropertyChangedEvent 			-= new ComponentPropertyChangedEventHandler( OnCmpPropCha_proj );
			m_project.ComponentDisplayNameChangedEvent 			-= new ComponentDisplayElementChangedEventHandler( OnCmpDisplayNameCha_proj );
			m_project.ComponentTitelChangedEvent 				-= new ComponentDisplayElementChangedEventHandler( OnCmpDisplayTitelCha_proj );
		}
		#endregion
		#region Selection Methods

		/// <summary>
		/// Replaces the global selection wholesale with the local selection's components, naming
		/// this page as the source.
		/// </summary>
		public virtual bool SetGlobalSelectedComponents()
		{
			return Valrozo.Main.ProjHandler.Inst.SelectedComponents.ReplaceCompColl( SelectedComponents.getComponentArray(), this );
		}

		public virtual bool OpenNewComponentInEditor
		{
			get
			{
				return false;
			}
		}

		public virtual bool AllowOpenInDesignEditor
		{
			get
			{
				return true;
			}
		}

		public virtual GenDesPageWithSelection GetComponentEditor( Component aComp )
		{
			return null;
		}

		public virtual void DoCommandEnabling()
		{
			// per Overload
		}

		// protected
		protected Project DesPageProject
		{
			get
			{
				return m_project;
			}
		}	

		protected ComponentSelection SelectedComponents
		{
			get
			{
				return m_selectedComps;
			}
		}

		public void SetSelectedComponents( Component aComp )
		{
			m_selectedComps.ReplaceCompColl( aComp );

			// The global selection is only touched while this page has focus, so a background page
			// cannot overwrite what the focused page selected.
			if( ContainsFocus )
				SetGlobalSelectedComponents();
		}

		public void SetSelectedComponents( Component[] newComps )
		{
			m_selectedComps.ReplaceCompColl( newComps );

			if( ContainsFocus )
				SetGlobalSelectedComponents();
		}

		public void ClearSelectedComponents()
		{
			m_selectedComps.Clear();

			if( ContainsFocus )
				SetGlobalSelectedComponents();
		}

		public void AddSelectedComponent( Component aComp )
		{
			m_selectedComps.Add( aComp );

			// Single additions and removals are mirrored one by one instead of replacing the whole
			// global collection.
			if( ContainsFocus )
				Valrozo.Main.ProjHandler.Inst.SelectedComponents.Add( aComp );
		}

		public void RemoveSelectedComponent( Component aComp )
		{
			m_selectedComps.Remove( aComp );

			if( ContainsFocus )
				Valrozo.Main.ProjHandler.Inst.SelectedComponents.Remove( aComp );
		}

		public bool IsSelectedInDesPage( Component aComp )
		{
			return m_selectedComps.Contains( aComp );
		}

		protected void SelectHierachicalComponent( Component aComp, XMLElementTable anXMLElTable )
		{
			if
				( aComp != null  )
			{
				XMLElementTableModel tModel = anXMLElTable.TableModel as XMLElementTableModel;
				if( tModel != null )
				{
					// ShowComponent reports the component's row, or a negative value when it
					// cannot be shown, in which case nothing is selected.
					int ix = tModel.ShowComponent( aComp );

					if( ix >= 0 )
					{
						tModel.Expand( ix );

						// The last descendant is scrolled into view first, then the component's
						// own row, so the row stays visible with as much of its expanded subtree
						// as fits below it.
						int last = tModel.FindLastDescendantIndex( aComp, ix );
						if( last != ix )
							anXMLElTable.BasicDataView.EnsureCellVisibility( last, 0 );

						anXMLElTable.BasicDataView.EnsureCellVisibility( ix, 0 );
						anXMLElTable.BasicDataView.SelectRow( ix );
						// The hot cell is placed in column 1 of the selected row.
						anXMLElTable.BasicDataView.SetHotCell( ix, 1 );
					}
				}
			}
		}
		#endregion

		public override void saveState( ArrayList al, ICXPropStorage propStore )
		{
			// per Overload
		}

		public override void restoreState( ArrayList al, ICXPropStorage propStore )
		{
			// per Overload
		}

		public virtual void SelectComponent( Component aComp )
		{
			// per Overload
		}

		public virtual void OnDataSchemaChanged( I_SchemaComponent aSComp)
		{
			// per Overload
		}
		#region GenDesPage Overloads

		public override void l_close()
		{
			UnregProjectComps();

			m_selectedComps.ComponentAddedEvent   	-= new ComponentAddedEventHandler( OnCmpAdded_selComps );
			m_selectedComps.ComponentRemovedEvent 	-= new ComponentRemovedEventHandler( OnCmpRemoved_selComps );
			m_selectedComps.CompCollReplacedEvent 	-= new CompCollReplacedEventHandler( OnCmpCollReplaced_selComps );

			// Cleared before the reference is dropped; subscriptions were removed just before, so
			// this clearing no longer triggers a repaint.
			m_selectedComps.Clear();
			m_selectedComps = null;
			m_project 		= null;
			base.l_close();
		}

		#region Selected Component Event Handlers

		protected virtual void OnCmpAdded_selComps( object sender, CompCollChangedEventArgs e)
		{
			Refresh();
		}

		protected virtual void OnCmpRemoved_selComps( object sender, CompCollChangedEventArgs e)
		{
			Refresh();
		}

		protected virtual void OnCmpCollReplaced_selComps( object sender, CompCollReplacedEventArgs e)
		{
			Refresh();
		}
		#endregion
		#region Project Event Handlers

		protected virtual void OnCmpAdded_modelComps( object sender, CompCollChangedEventArgs e)
		{
			// per overload
		}

		protected virtual void OnCmpRemoved_modelComps( object sender, CompCollChangedEventArgs e)
		{
			ArrayList mayBeRemoved = new ArrayList();
			// Matches are collected first and removed afterwards, so the selection is not changed
			// while it is being enumerated; the removed component and every selected descendant of
			// it are dropped.
			foreach( Component comp in m_selectedComps )
			{
				if
					( comp == e.Component || comp.HasAsAncestor( e.Component ) )
				{
					mayBeRemoved.Add( comp );
				}
			}

			foreach( Component comp in mayBeRemoved )
			{
				m_selectedComps.Remove( comp );
			}
		}

		protected virtual void OnCmpPropCha_proj( object sender, ComponentPropertyChangedEventArgs cpcea)
		{
			// per overload
		}

		protected virtual void OnCmpDisplayNameCha_proj( object sender, ComponentDisplayElementChangedEventArgs cpcea)
		{
			// per overload
		}

		protected virtual void OnCmpDisplayTitelCha_proj( object sender, ComponentDisplayElementChangedEventArgs cpcea)
		{
			// per overload
		}
		#endregion
		#endregion
	}
}
