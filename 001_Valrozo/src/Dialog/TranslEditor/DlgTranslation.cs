using System;
using System.Drawing;
using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Dialog;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.Main;
using Valrozo.Model;
using Valrozo.Model.Globalization;
using Valrozo.Ctls.Globalization.Editor;

namespace Valrozo.Dialog.TranslEditor
{
	/// <summary>
	/// Dialog for picking a dictionary entry, with buttons to add or delete entries; OK accepts the
	/// selected entry.
	/// </summary>
	public class DlgTranslation : CXGenStnDialog
	{
		private CXTable				m_tblDictEntries;
		private GlobalizeTableModel	m_tableModel;
		private Button				m_btnNewEntry;
		private Button				m_btnDelEntry;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public DlgTranslation( GlobalizeTableModel aGlobTblModel ) : base(false,aGlobTblModel)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			L_Init();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		//*****************************************************************************************
		/// <inherited/>
		public override void L_Dispose ()
		{
			if ( !L_Disposed )
			{
				// Every handler attached in SetTableLayout is removed before the table is
				// disposed.
				m_tblDictEntries.BasicDataView.RowSelectionModel.ListSelectionChangedEvent -= new CXListSelectionChangedEventHandler(OnSelChanged_tbvDictEntries);
				m_tblDictEntries.BasicDataView.L_CellSelChangedEvent -= new CXCellSelectionChangedEventHandler(OnCellSelChanged_tbvDEntries);
				m_tblDictEntries.BasicDataView.L_KeyDownEvent -= new CXKeyDownEventHandler(OnKeyDown_tbvDictEntries);
				CXDefaultCellRenderer typedDispRend = m_tblDictEntries.ColumnsModel[0].DisplayCellRenderer as CXDefaultCellRenderer;
				if (typedDispRend != null) typedDispRend.DoubleClick -= new EventHandler(OnDoubleClick_dispRend);
				// The model is detached first so that disposing the table leaves the shared model
				// alone.
				m_tblDictEntries.TableModel = null;
				m_tblDictEntries.L_Dispose();
				m_tableModel = null;
				base.L_Dispose();
			}
		}

		//*****************************************************************************************
		private void L_Init()
		{
			L_Title = CXResMan.RM.GetString ( "dlgTranslEditTitle" );
			OKText = CXResMan.RM.GetString ( "dlgTranslBtnAccept" );
			SetHelpAttribute(new CXHelpAttribute("hdlgTranslEdit"));
			// Accept and Cancel buttons are cleared so Enter and Escape reach the key handlers
			// instead; Escape is handled in OnKeyDown.
			AcceptButton = null;
			CancelButton = null;
			// Lets the form see Escape before the table, so an open cell edit can be cancelled
			// first.
			KeyPreview = true;
		}

		//*****************************************************************************************
		/// <inherited />
		protected override void AddMaskControls ( object aCoordParam )
		{
			MaskControl.SuspendLayout();

			// The coordination parameter is the table model passed to the base constructor.
			m_tableModel = (GlobalizeTableModel) aCoordParam;
			m_tblDictEntries = new CXTable();
			m_tblDictEntries.TableModel = m_tableModel;
			m_tblDictEntries.BasicDataView.CellViewController = new GlobalizeTableViewController();
			m_btnNewEntry = new Button();
			m_btnDelEntry = new Button();

			SetTableLayout();

			// Calculate controls width
			int listWidth = MaskControl.Width - CXSystemDesign.STN_DLG_BTN_WIDTH - CXSystemDesign.STN_DLG_BTN_SPACING;

			// Entries table
			m_tblDictEntries.Size = new Size(listWidth,MaskControl.Height);
			m_tblDictEntries.TabIndex = 10;

			int startY = 0;
			int startX = MaskControl.Width - CXSystemDesign.STN_DLG_BTN_WIDTH;

			// Button New
			CXUITheme.StyledElements.SetWinStyle(m_btnNewEntry);
			m_btnNewEntry.Location = new Point (startX, startY);
			m_btnNewEntry.Name = "btnNew";
			m_btnNewEntry.Size = CXSystemDesign.StdDialogButtonSize;
			m_btnNewEntry.TabIndex = 11;
			m_btnNewEntry.Text = CXResMan.RM.GetString("dlgTranslBtnNew");
			m_btnNewEntry.Click += new EventHandler(OnClick_btnNewEntry);

			// The Delete button sits below New with a double spacing gap.
			startY = m_btnNewEntry.Bottom + 2*CXSystemDesign.STN_DLG_BTN_SPACING;
			// Button Delete
			CXUITheme.StyledElements.SetWinStyle(m_btnDelEntry);
			m_btnDelEntry.Location = new Point (startX, startY);
			m_btnDelEntry.Name = "btnDel";
			m_btnDelEntry.Size = CXSystemDesign.StdDialogButtonSize;
			m_btnDelEntry.TabIndex = 12;
			m_btnDelEntry.Text = CXResMan.RM.GetString("dlgTranslBtnDel");
			m_btnDelEntry.Click += new EventHandler(OnClick_btnDelEntry);

			// Put controls in mask
			MaskControl.Controls.AddRange ( new Control[] { m_tblDictEntries, m_btnNewEntry, m_btnDelEntry } );

			MaskControl.ResumeLayout();
		}

		private void SetTableLayout ()
		{
			CXSimpleTableColsModel aTblColsMod = new CXSimpleTableColsModel();

			CXTableColumn col = new CXTableColumn ( 0 );
			col.BackColor = CXUITheme.Colors.ControlLittleWin;
			col.IsSortable = true;
			if (m_tableModel.CurrentSortColumnIndex == 0) col.CurrentSortOrder = m_tableModel.CurrentSortOrder;
			// The first column only shows the sort image, so its width is fixed to that image.
			col.FixedWidth = CXSortableHdrCellRenderer.GetSortOrderImageWidth();
			CXDefaultCellRenderer dispRen = new CXDefaultCellRenderer ( typeof(string) );
			// Double-clicking in this column accepts the entry, just like pressing OK.
			dispRen.DoubleClick += new EventHandler(OnDoubleClick_dispRend);
			col.DisplayCellRenderer = dispRen;
			aTblColsMod.addColumn ( col );

			col = new CXTableColumn( 1, 70 );
			col.HeaderValue = CXResMan.RM.GetString("tWinGlobPgColLblTranslID");
			col.IsSortable = true;
			if (m_tableModel.CurrentSortColumnIndex == 1) col.CurrentSortOrder = m_tableModel.CurrentSortOrder;
			aTblColsMod.addColumn ( col );

			col = new CXTableColumn( 2, 100 );
			col.HeaderValue = CXResMan.RM.GetString("tWinGlobPgColLblBaseLang");
			col.IsSortable = true;
			if (m_tableModel.CurrentSortColumnIndex == 2) col.CurrentSortOrder = m_tableModel.CurrentSortOrder;
			aTblColsMod.addColumn ( col );

			m_tblDictEntries.ColumnsModel = aTblColsMod;
			m_tblDictEntries.ShowRowHeader = false;
			m_tblDictEntries.ShowColumnHeader = true;
			m_tblDictEntries.GridLineWidth = 1;
			m_tblDictEntries.HCellSpacing = 4;
			m_tblDictEntries.VCellSpacing = 2;
			m_tblDictEntries.BackColor = BackColor;
			m_tblDictEntries.TableGridColor = BackColor;
			m_tblDictEntries.HeaderCellBackColor = BackColor;
			m_tblDictEntries.HeaderForeColor = CXUITheme.Colors.ControlTextNormal;
			m_tblDictEntries.HeaderGridColor = BackColor;
			m_tblDictEntries.BasicDataView.ShowColHeaderGridLine = false;
			m_tblDictEntries.BasicDataView.EnsureBottomMarginGridLine = false;
			m_tblDictEntries.SetColumnWidthFixToPrefWidth(1);
			m_tblDictEntries.IndependentFixedWidthCalc = true;
			m_tblDictEntries.BasicDataView.InitAsQuickEditTable();
			m_tblDictEntries.BasicDataView.TableSelectionCtlBySysDesign = true;
			m_tblDictEntries.BasicDataView.SelectFirstCellOnFocus = false;
			// Only one row can be selected; CurrentTranslID and Delete read only the first
			// selected index.
			m_tblDictEntries.BasicDataView.SetSelectionMode(CXListSelectionMode.Single);
			m_tblDictEntries.BasicDataView.RowSelectionModel.ListSelectionChangedEvent += new CXListSelectionChangedEventHandler(OnSelChanged_tbvDictEntries);
			m_tblDictEntries.BasicDataView.L_CellSelChangedEvent += new CXCellSelectionChangedEventHandler(OnCellSelChanged_tbvDEntries);
			m_tblDictEntries.BasicDataView.L_KeyDownEvent += new CXKeyDownEventHandler(OnKeyDown_tbvDictEntries);
		}

		public string CurrentTranslID
		{
			get
			{
				int[] selRows = m_tblDictEntries.BasicDataView.RowSelectionModel.GetSelectedIndices();
				// Returns null when no row is selected.
				if (selRows.Length > 0 ) return m_tableModel.GetTranslID(selRows[0]);
				else return null;
			}
			set
			{
				SetCurrentTranslID ( value );
			}
		}

		/// <inherited />
		protected override string GetHintText ()
		{
			return CXResMan.RM.GetString ( "hnmDlgTranslEdTxt" );
		}

		/// <inherited />
		protected override void OK_Clicked ()
		{
		}

		/// <inherited />
		protected override Size GetMaskSize()
		{
			return new Size(500,250);
		}

		/// <inherited />
		protected override void CalcLayout()
		{
			// Calculate controls width
			int listWidth = MaskControl.Width - m_btnNewEntry.Width - StnBtnSpacing;
			m_tblDictEntries.Size = new Size(listWidth,MaskControl.Height);

			// Button New
			m_btnNewEntry.Location = new Point (MaskControl.ClientRectangle.Width - m_btnNewEntry.Width, m_tblDictEntries.ColHeaderDataView.Height);
			// Button Delete
			m_btnDelEntry.Location = new Point (MaskControl.ClientRectangle.Width - m_btnDelEntry.Width,
				m_btnNewEntry.Top + m_btnNewEntry.Height + 2*StnBtnSpacing);
		}

		private int SetCurrentTranslID ( string aTranslID )
		{
			int index = -1;
			if (aTranslID != null && aTranslID.Length > 0)
			{
				// A null, empty or unknown ID leaves the index at -1 and clears the selection.
				index = m_tableModel.GetRowIndex(aTranslID);
				if ( index >= 0 )
				{
					m_tblDictEntries.BasicDataView.SelectRow(index);
					m_tblDictEntries.BasicDataView.EnsureCellVisibility(index, 0);
				}
			}
			// if no translation is found or ID is empty then clear selection
			if (index < 0)
			{
				m_tblDictEntries.BasicDataView.ClearSelection();
				// Scrolls back to the top when nothing is selected.
				m_tblDictEntries.BasicDataView.EnsureCellVisibility(0, 0);
			}
			// adjust Del-Button
			m_btnDelEntry.Enabled = ( index >= 0 );
			BtnOK_Enabled = ( index >= 0 );
			// if the new translation entry is empty then the cell becomes hot, but we don't want to have the table to show hot cell
			m_tblDictEntries.BasicDataView.UnsetHotCell();
			return index;
		}

		// This function checks is called whenever creation or modification of a selection could cause a change. It adjusts
		// the del, edit, OK buttons and the selected UI obejcts
		private void SyncBtnsWithSelection()
		{
			int[] selRows = m_tblDictEntries.BasicDataView.RowSelectionModel.GetSelectedIndices();
			m_btnDelEntry.Enabled = ( selRows.Length > 0 );
			// the button accept tells that the user accepts the current selected translation entry. This isn't necessary if no entry is selected
			BtnOK_Enabled = (selRows.Length > 0);
		}

		//*****************************************************************************************
		/// <inherited/>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				// if the entry table in edit mode then leave the edit mode, but keep the dialog open
				if (m_tblDictEntries.BasicDataView.IsEditing)
				{
					// if is in edit mode, the escape key has other attribute, but its standard for the application
					// to have escape key for cancel the app
					m_tblDictEntries.BasicDataView.CancelEditing();
				}
				else
				{
					DoCancelClick();
				}
				e.Handled = true;
			}
			base.OnKeyDown (e);
		}

		// This function checks is called whenever the selection in the table changed. It adjusts the del, edit, OK 
		// buttons and the selected UI obejcts
		private void OnSelChanged_tbvDictEntries(object sender, CXListSelectionChangedEventArgs e)
		{
			SyncBtnsWithSelection();
		}

		// This function checks is called whenever a cell selection changes
		private void OnCellSelChanged_tbvDEntries(object sender, CXCellSelectionEventArgs e)
		{
			SyncBtnsWithSelection();
		}

		// Enter on a hot cell in the first column accepts the entry
		private void OnKeyDown_tbvDictEntries(object sender, CXKeyEventArgs e)
		{
			// Key code 13 is Enter.
			if (e.KeyValue == 13 && m_tblDictEntries.BasicDataView.CurrentHotCellColumn == 0)
			{
				DoOKClick();
			}
		}

		// if a hot cell exists then a double click has been listened
		private void OnDoubleClick_dispRend(object sender, EventArgs e)
		{
			DoOKClick();
		}

		private void OnClick_btnNewEntry(object sender, EventArgs e)
		{
			DictEntry entry = ProjHandler.Inst.ProjectGlobalizer.CreateNewTranslation();
			// Assumes the new entry appears as the last row and opens its ID column for editing.
			if (entry != null) m_tblDictEntries.BasicDataView.StartEditing(m_tableModel.RowCount-1,1);
		}

		private void OnClick_btnDelEntry(object sender, EventArgs e)
		{
			// Only the first selected row is deleted, and it goes through the project handler like
			// any other deletion.
			int[] selRows = m_tblDictEntries.BasicDataView.RowSelectionModel.GetSelectedIndices();
			if (selRows.Length > 0)
			{
				GlobalizeTableRow selRow = m_tableModel.GetRow(selRows[0]);
				ComponentCollection deleteColl = new ComponentCollection();
				deleteColl.Add(selRow.BaseEntry);
				ProjHandler.Inst.DeleteSelectedObjects(deleteColl);
			}
		}
	}
}
