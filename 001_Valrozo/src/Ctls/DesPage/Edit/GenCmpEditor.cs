/*
 * Edits one model component and the part of the model beneath it. Project-wide events arriving
 * through the base page are filtered here, so only those about the edited component, its ancestors
 * or its descendants reach the one-argument virtual hooks that subclasses override. The page
 * caption, image and hierarchy description follow the component's display name and schema changes.
 * When nothing is selected locally, the edited component itself is published as the global
 * selection. Closing drops the component reference before the base class unregisters its project
 * handlers.
 */
using System.Collections;
using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.CYREZA.PropStore;
using Valrozo.Ctls.TWin;
using Valrozo.Model;

namespace Valrozo.Ctls.DesPage.Edit
{
	public class GenCmpEditor : GenDesPageWithSelection
	{
		#region Member Variables

		/// <summary>
		/// Set once by the constructor and cleared by l_close, so members that read it are only
		/// valid between those two points.
		/// </summary>
		private Component m_editComponent;

		#endregion

		#region Windows Designer generated code

		private System.ComponentModel.IContainer components = null;

		#endregion

		public GenCmpEditor( Design aDesWin, Component anEditComponent )
			: base( aDesWin )
		{
			InitializeComponent();
			m_editComponent = anEditComponent;
			// Must come after m_editComponent is assigned, because L_Init reads the component's
			// display name and image.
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

		#region Windows Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#endregion

		private void L_Init()
		{
			Name  = m_editComponent.DisplayName;
			Text  = m_editComponent.DisplayName;
			ImageName = m_editComponent.StandardImageName;

			InitShortDesc();
		}

		private void InitShortDesc()
		{
			// The short description is this label, two spaces, then the component's parent path;
			// it is rebuilt whenever an ancestor is renamed, since the path text includes ancestor
			// names.
			string sht = CXResMan.RM.GetString("tWinDesignCmpHierLbl");
			ShortDesc = sht + "  " + EditComponent.getParentDisplayNamePath();
		}

		public override void saveState( ArrayList al, ICXPropStorage propStore )
		{
			// per Overload
		}

		public override void restoreState( ArrayList al, ICXPropStorage propStore )
		{
			// per Overload
		}

		#region Selection Methods
		public override bool SetGlobalSelectedComponents()
		{
			Component[] selComps = SelectedComponents.getComponentArray();

			// A non-empty local selection takes precedence and is published as usual.
			if( selComps.Length > 0  )
				return base.SetGlobalSelectedComponents();

			// try to set component of CmpEditor as selected component
			return Valrozo.Main.ProjHandler.Inst.SelectedComponents.ReplaceCompColl( EditComponent, this );
		}

		public override bool AllowOpenInDesignEditor
		{
			get
			{
				return false;
			}
		}

		public override GenDesPageWithSelection GetComponentEditor( Component aComp )
		{
			// The page answers for the edited component and every descendant of it, so a request
			// to edit a child is routed to this page; any other component gets null.
			if
				( EditComponent == aComp || aComp.HasAsAncestor( EditComponent )  )
			{
				return this;
			}
			else
			{
				return null;
			}
		}
		#endregion
		public Component EditComponent
		{
			get
			{
				return m_editComponent;
			}
		}

		public override void OnDataSchemaChanged( I_SchemaComponent aSComp)
		{
			Project proj = m_editComponent.getProject();
			if( proj != null )
			{
				bool cmpAffected = false;
				DataFile[] dfs = proj.GetDataFilesFor(aSComp);
				// The component is affected if it is one of the data files that use the changed
				// schema or lies inside one of them; the loop stops at the first match.
				foreach( DataFile df in dfs )
				{
					if( m_editComponent == df || m_editComponent.HasAsAncestor( df ) )
					{
						cmpAffected = true;
						break;
					}
				}

				if
					( cmpAffected )
				{
					// Caption and image are refreshed before the hook runs, so overrides see the
					// updated page.
					Text = m_editComponent.DisplayName;
					ImageName = m_editComponent.TypeDict.ImageName;

					ComponentSchemaChanged( aSComp );
				}
			}
		}

		protected virtual void ComponentSchemaChanged( I_SchemaComponent aSComp )
		{
			// per overload
		}

		#region GenDesPage Overloads
		public override void l_close()
		{
			// Cleared before base.l_close so the reference is released even though the base class
			// still unhooks the project events afterwards.
			m_editComponent = null;
			base.l_close();
		}


		protected override void OnCmpAdded_modelComps( object sender, CompCollChangedEventArgs e)
		{
			// Only descendants that have no design page of their own are forwarded; children shown
			// on their own page are left to that page.
			if( e.Component.HasAsAncestor( m_editComponent ) && ! e.Component.HasDesPage )
			{
				OnCmpAdded_modelComps( e );
			}
		}

		protected override void OnCmpRemoved_modelComps( object sender, CompCollChangedEventArgs e)
		{
			// If the edited component or any of its ancestors is removed, the page has nothing
			// left to show and closes itself instead of calling the hooks.
			if( e.Component == m_editComponent || m_editComponent.HasAsAncestor( e.Component ) )
			{
				DesignWin.CloseDesPage( this );
			}
			else
			{
				OnCmpRemoved_modelComps( e );
				// The base handler, which prunes the removed component and its subtree from the
				// local selection, is only needed when the removed item lay under the edited
				// component.
				if( e.Component.HasAsAncestor( m_editComponent ) )	// a descentant ?
					base.OnCmpRemoved_modelComps( sender, e );	// handle selection list
			}
		}


		protected override void OnCmpPropCha_proj( object sender, ComponentPropertyChangedEventArgs cpcea)
		{
			if( cpcea.Component == m_editComponent || cpcea.Component.HasAsAncestor( m_editComponent ) )
			{
				OnCmpPropCha_proj( cpcea );
			}
		}

		protected override void OnCmpDisplayNameCha_proj( object sender, ComponentDisplayElementChangedEventArgs cpcea)
		{
			// The edited component's own rename changes the caption, while an ancestor's rename
			// changes only the hierarchy path; renames elsewhere touch neither.
			if( cpcea.Component == m_editComponent )
			{
				Text = m_editComponent.DisplayName;
			}
			else
			{
				// update the component hierarchy text
				if( m_editComponent.HasAsAncestor( cpcea.Component ) )
					InitShortDesc();
			}

			// Subclasses are notified for the edited component and its descendants, but not for
			// ancestors.
			if( cpcea.Component == m_editComponent || cpcea.Component.HasAsAncestor( m_editComponent ) )
			{
				OnCmpDisplayNameCha_proj( cpcea );
			}
		}

		protected override void OnCmpDisplayTitelCha_proj( object sender, ComponentDisplayElementChangedEventArgs cpcea)
		{
			if( cpcea.Component == m_editComponent || cpcea.Component.HasAsAncestor( m_editComponent ) )
			{
				OnCmpDisplayTitelCha_proj( cpcea );
			}
		}
		#endregion
		#region Project Event Handlers
		protected virtual void OnCmpAdded_modelComps( CompCollChangedEventArgs e)
		{
			// per overload
		}

		protected virtual void OnCmpRemoved_modelComps( CompCollChangedEventArgs e)
		{
			// per overload
		}

		protected virtual void OnCmpPropCha_proj( ComponentPropertyChangedEventArgs cpcea)
		{
			// per overload
		}

		protected virtual void OnCmpDisplayNameCha_proj( ComponentDisplayElementChangedEventArgs cpcea)
		{
			// per overload
		}

		protected virtual void OnCmpDisplayTitelCha_proj( ComponentDisplayElementChangedEventArgs cpcea)
		{
			// per overload
		}
		#endregion
	}
}
