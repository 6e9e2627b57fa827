using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Ctls.ToolStrip;
using Valrozo.CYREZA.Ctls.ListBox;
using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Help;

namespace Valrozo.CYREZA.Ctls.ColorEditor {
	/// <summary>
	/// Farbeditor als Unterformular-Steuerelement mit umschaltbaren Seiten für anwenderdefinierte 
	/// Farben, Web-Farben und Systemfarben. Die Liste der benannten Farben kann nach Namen sortiert 
	/// werden; ausgewählte Farben werden in die Liste der zuletzt verwendeten Farben übernommen.
	/// </summary>
	public class CXColorEditor : CXGenSubFormControl {

		#region Konstanten

		#region Enum EditorPage

		/// <summary>
		/// Hält alle Darstellungs-Seiten des Editors bereit. Zum Umschalten dient die Methode 
		/// {@link SetEditorPage( EditorPage )}.
		/// </summary>
		public enum EditorPage {
			/// <summary>Anwenderbestimmte Farben.</summary>
			User,
			/// <summary>Farben aus der Webbtausch-Norm CSS.</summary>
			Web,
			/// <summary>Farben aus Windows-System-Skin-Teilen.</summary>
			System
		}

		#endregion Enum EditorPage

		/// <summary>
		/// Gap in pixels between the toolbar and the color tables, used by both size calculations.
		/// </summary>
		private const int STN_TOPMARGIN = 1;

		#endregion Konstanten

		#region Membervariablen

		private System.Windows.Forms.ToolStrip	m_tsTbMain;
		private CXTSStripItemGroup				m_ltsMainToolbar;
		private CXColorEditorCommand			m_cmdUserCols;
		private CXColorEditorCommand			m_cmdWebCols;
		private CXColorEditorCommand			m_cmdSystemCols;
		private CXColorEditorCommand			m_cmdSortCols;
		private CXListBox						m_llbColorList;
		private CXColorTblModel					m_colTblModel;
		private CXUserColorCtl					m_userColorTables;
		private Container						components = null;
		private	Size							m_prefSize;
		private Color							m_currentColor = Color.Empty;

		#endregion Membervariablen

		#region Öffentliche Methoden

		public CXColorEditor () {
			// Initialisierung
			components = new Container();
			// Double-buffered user painting avoids flicker while the pages are switched.
			this.SetStyle( ControlStyles.OptimizedDoubleBuffer, true );
			this.SetStyle( ControlStyles.UserPaint, true );
			this.SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			L_Init();
		}

		/// <summary>
		/// Freigabe aller verwendeten grafischen Instanzen und reservierten Ressourcen.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Clean up any resources being used.
			if(disposing) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		public override void L_Dispose() {
			if(!L_Disposed) {
				// The toolbar group is disposed first because it holds handlers on the toolbar
				// items.
				m_ltsMainToolbar.L_Dispose();	// Hat Handler auf Item 
				// Referenzen auf Kommandos freigeben
				m_cmdUserCols = null;
				m_cmdWebCols = null;
				m_cmdSystemCols = null;
				m_cmdSortCols = null;
				// Handler-Delegates entfernen
				m_llbColorList.ItemManSelectedEvent -= new EventHandler( m_llbColorList_ItemManSelectedEvent );
				m_userColorTables.ColorManSelectedEvent -= new EventHandler( OnColorManSelected_userColorTables );
				// Eventhandler entfernen
				CXUITheme.SInst.ToolStripStyleChanged -= new EventHandler( OnToolStripStyleChanged_ltsMainTB );
				// Eventhandler von Struktur-Objekten rausnehmen
				if(m_ltsMainToolbar != null) {
					m_ltsMainToolbar.IconStyleChangedEvent -= new EventHandler( OnIconStyleChanged_ltsMainTB );
					m_ltsMainToolbar.ToolStripStyleChangedEvent -= new EventHandler( OnToolStripStyleChanged_ltsMainTB );
				}
				// Controls freigeben
				m_llbColorList.L_Dispose();
				m_colTblModel.L_Dispose();
				base.L_Dispose();
			}
		}



		public override Size L_PreferredSize {
			get { return m_prefSize; }
		}


		/// <summary>
		/// Bietet alle Tastaturbefehle des Editors an (i. w. umschalten zwischen den verschiedenen 
		/// Bereichen des Editors, und 's' zum Umschalten des Sortierens). 
		/// </summary>
		public override bool PerformControlKey( Keys aKey ) {
			// Only the keys handled here report true; every other key is left to the caller.
			bool processed = false;
			switch(aKey) {
				case Keys.U:
					PerformTBAction( CXColorEditorCommand.ColEditorSwitch.User );
					processed = true;
					break;
				case Keys.W:
					PerformTBAction( CXColorEditorCommand.ColEditorSwitch.Web );
					processed = true;
					break;
				case Keys.Y:
					PerformTBAction( CXColorEditorCommand.ColEditorSwitch.System );
					processed = true;
					break;
				case Keys.S:
					// Sorting can be toggled only while a named-color page is shown; on the user
					// page the command is disabled.
					if(m_cmdSortCols.isEnabled()) {
						// Sortierung umschalten...
						m_cmdSortCols.Checked = !m_cmdSortCols.Checked;
						PerformTBAction( CXColorEditorCommand.ColEditorSwitch.Sort );
						processed = true;
					}
					break;
			}
			return processed;
		}

		public override void PerformValueAccept() {
			// Only the part holding the focus supplies the accepted color; if neither does, the
			// current color stays as it is.
			if(m_userColorTables.ContainsFocus ) {
				m_currentColor = m_userColorTables.CurrentColor;
				// Empty colors are never put into the last-used list.
				if(!m_currentColor.IsEmpty)
					m_userColorTables.InsertAsLastColor( CurrentColor );
			} else if(m_llbColorList.ContainsFocus ) {
				m_currentColor = m_colTblModel.GetColor( m_llbColorList.GetCurrentHotItemIndex() );
				if(!m_currentColor.IsEmpty)
					m_userColorTables.InsertAsLastColor( CurrentColor );
			}
			base.PerformValueAccept();
		}

		internal override void SetUIColors() {
			this.BackColor = CXUITheme.Colors.ToolWindow.Value;
			this.ForeColor = CXUITheme.Colors.ToolWindowText.Value;
			if(m_userColorTables != null) {
				m_userColorTables.BackColor = BackColor;
				m_userColorTables.ForeColor = ForeColor;
			}
			if(m_llbColorList != null) {
				m_llbColorList.SetUIColors();
			}
		}

		#endregion Öffentliche Methoden

		#region Öffentliche Eigenschaften


		public Color CurrentColor {
			get { return m_currentColor; }
			set { SetCurrentColor( value ); }
		}


		public string[] LastUsedColors {
			get { return m_userColorTables.LastUsedColors; }
			set { m_userColorTables.LastUsedColors = value; }
		}


		public string[] CustomColors {
			get { return m_userColorTables.CustomColors; }
			set { m_userColorTables.CustomColors = value; }
		}

		/// <summary>
		/// Setzt bzw. ruft den Text für die Anzeigeliste der anwenderdefinierbaren Farben ab. 
		/// </summary>	
		public string CustomColorListLabelText {
			get { return m_userColorTables.CustomColorListLabelText; }
			set { m_userColorTables.CustomColorListLabelText = value; }
		}

		public ICXCustomColorHolder CustomColorHolder {
			get { return m_userColorTables.CustomColorHolder; }
			set { m_userColorTables.CustomColorHolder = value; }
		}


		public string GetMatchingColorName( string aNamePart ) {
			string name = m_colTblModel.GetColorName( aNamePart );
			// Without a matching name, the input is read as a color value, so "ff0000" is tried as
			// "#ff0000".
			if((name == null || name.Length == 0) && aNamePart.Length > 0) {
				// Kein Farbname gefunden, daher als Farbwert interpretieren, ggf. mit 
				// vorangestelltem '#'.
				string colorString = aNamePart;
				// Safe to index because the length was checked above.
				if(colorString[0] != '#')
					colorString = "#" + colorString;
				Color col = CXColorUtil.GetCxColor( colorString );
				if(!col.IsEmpty) {
					// Gültiger Farbwert ohne Namen
					name = CXColorUtil.GetColorValueString( col );
				}
			}
			return name;
		}


		public string GetFollowingColorName( string aStartName ) {
			return m_colTblModel.GetNextColorName( aStartName, true );
		}


		public string GetPrecedingColorName( string aStartName ) {
			return m_colTblModel.GetNextColorName( aStartName, false );
		}


		/// <summary>
		/// Returns nothing; an invalid non-empty string throws, and null or empty counts as valid.
		/// </summary>
		public void IsValidColorString( string aColString ) {
			if(aColString != null && aColString.Length > 0) {
				if(CXColorUtil.GetCxColor( aColString ).IsEmpty) {
					throw new CXStnException( CXResMan.RTM.GetString( "msgEdColorInvalidM" ),
											  CXResMan.RTM.GetString( "msgEdColorInvalidH" ),
											  new CXHelpAttribute( "hdlgErrEdColorInvalid" ));
				}
			}
		}

		#endregion Öffentliche Eigenschaften

		#region Interne Methoden

		internal void SetEditorPage( EditorPage aPage ) {
			switch(aPage) {
				case CXColorEditor.EditorPage.User: 
					// The user page shows no named list, so sorting is disabled there.
					m_cmdSortCols.setEnabled( false );
					// Sichtbar für "frei" farben definierbare Farben
					m_userColorTables.Visible = true;
					m_userColorTables.CurrentColor = m_currentColor;
					m_llbColorList.Visible = false;
					// The group is checked only when needed, so the page button matches the page
					// even when the switch came from code or a key.
					if(!m_cmdUserCols.Checked)
						m_cmdUserCols.ParentGroup.check( m_cmdUserCols );
					break;
				case CXColorEditor.EditorPage.Web:
					m_cmdSortCols.setEnabled( true );
					m_colTblModel.NamedColorType = CXColorTblModel.ColorType.Web;
					m_llbColorList.Visible = true;
					m_userColorTables.Visible = false;
					if(!m_cmdWebCols.Checked)
						m_cmdWebCols.ParentGroup.check( m_cmdWebCols );
					// The list is synced after the model type has changed, because the index of
					// the current color depends on it.
					SyncColorList();
					m_llbColorList.SelectList();
					break;
				case CXColorEditor.EditorPage.System:
					m_cmdSortCols.setEnabled( true );
					m_colTblModel.NamedColorType = CXColorTblModel.ColorType.System;
					m_userColorTables.Visible = false;
					m_llbColorList.Visible = true;
					if(!m_cmdSystemCols.Checked)
						m_cmdSystemCols.ParentGroup.check( m_cmdSystemCols );
					SyncColorList();
					m_llbColorList.SelectList();
					break;
			}
		}


		internal void PerformTBAction( CXColorEditorCommand.ColEditorSwitch aSwitch ) {
			switch(aSwitch) {
				case CXColorEditorCommand.ColEditorSwitch.User:
					SetEditorPage( EditorPage.User );
					break;
				case CXColorEditorCommand.ColEditorSwitch.Web:
					SetEditorPage( EditorPage.Web );
					break;
				case CXColorEditorCommand.ColEditorSwitch.System:
					SetEditorPage( EditorPage.System );
					break;
				case CXColorEditorCommand.ColEditorSwitch.Sort:
					 // The model sorts by the command's check state, which the key handler or the
					 // toolbar has already set.
					 m_colTblModel.NameSorted = m_cmdSortCols.Checked;
					SyncColorList();
					break;
			}
		}

		#endregion Interne Methoden

		#region Private Methoden

		/// <summary>
		/// Initialisierung der Toolbar, der Farbliste und der Anwenderfarbtabellen.
		/// </summary>
		private void L_Init() {
			m_tsTbMain = new System.Windows.Forms.ToolStrip();
			m_colTblModel = new CXColorTblModel();
			m_llbColorList = new CXListBox( m_colTblModel );
			m_llbColorList.SetItemViewController( new CXColorTblViewController() );
			m_userColorTables = new CXUserColorCtl();
			this.SuspendLayout();
			// Toolbar
			m_tsTbMain.Dock = DockStyle.Top;
			m_tsTbMain.GripStyle = ToolStripGripStyle.Hidden;
			m_tsTbMain.ImageScalingSize = CXUITheme.ToolStrips.GetToolbarIconSize( CXToolStripWinType.Editor );
			m_tsTbMain.Renderer = CXUITheme.ToolStrips.GetToolStripRenderer( CXToolStripWinType.Editor );
			m_tsTbMain.Font = Font;
			InitToolBarCmds();
			// Farbliste
			m_llbColorList.MaxVisibleMenuItems = 12;
			m_llbColorList.ItemManSelectedEvent += new EventHandler( m_llbColorList_ItemManSelectedEvent );
			m_userColorTables.ColorManSelectedEvent += new EventHandler( OnColorManSelected_userColorTables );
			// Controls are added in reverse docking order so the top-docked toolbar is laid out
			// first and the tables start below it.
			this.Controls.AddRange( new Control[] { m_llbColorList, m_userColorTables, m_tsTbMain } );
			SetUIColors();
			this.ResumeLayout();
			// Padding and sizes are computed after ResumeLayout, when the toolbar has its final
			// items and preferred size.
			SetItemPadding();
			CalcPrefSize();
			CalcLayout();
			// Chooses the starting page; with an empty color this is the user page.
			SetCurrentColor( Color.Empty );
		}


		/// <summary>
		/// Legt die Kommandos der Toolbar an: Seitenumschaltung und Sortierung.
		/// </summary>
		private void InitToolBarCmds() {
			// Seitenumschaltung, immer genau eine Seite gewählt
			CXCommandGroup pageGroup = new CXCommandGroup( "FGrp", false, true );
			// One page button must always stay pressed; all buttons can't be released at once.
			pageGroup.AllowAllUp = false;
			m_cmdUserCols = new CXColorEditorCommand( this, CXColorEditorCommand.ColEditorSwitch.User );
			pageGroup.add( m_cmdUserCols );
			m_cmdWebCols = new CXColorEditorCommand( this, CXColorEditorCommand.ColEditorSwitch.Web );
			pageGroup.add( m_cmdWebCols );
			m_cmdSystemCols = new CXColorEditorCommand( this, CXColorEditorCommand.ColEditorSwitch.System );
			pageGroup.add( m_cmdSystemCols );
			// Sortierung
			CXCommandGroup sortGroup = new CXCommandGroup( "SGrp", false, true );
			m_cmdSortCols = new CXColorEditorCommand( this, CXColorEditorCommand.ColEditorSwitch.Sort );
			sortGroup.add( m_cmdSortCols );
			// Gesamte Toolbar
			CXCommandGroup tbGroup = new CXCommandGroup( "TBGrp", false, false );
			tbGroup.add( pageGroup );
			tbGroup.add( sortGroup );
			m_ltsMainToolbar = new CXTSStripItemGroup( m_tsTbMain, null, tbGroup, CXToolStripWinType.Editor );
			m_ltsMainToolbar.BuildToolStrip( null );
			m_ltsMainToolbar.IconStyleChangedEvent += new EventHandler( OnIconStyleChanged_ltsMainTB );
			m_ltsMainToolbar.ToolStripStyleChangedEvent += new EventHandler( OnToolStripStyleChanged_ltsMainTB );
		}


		private void SetCurrentColor( Color aColor ) {
			m_currentColor = aColor;
			SyncEditorPage();
		}


		private void SyncEditorPage() {
			// Wenn die vorgegebene Farbe eine bekannte Farbe ist, soll der Editor entweder auf der 
			// Seite für Sytemfarben oder auf der Seite für die Webfarben öffnen. Wenn die Farbe nicht bekannt 
			// ist, soll der Editor direkt den Modus für anwenderdefinierte Farben übernehmen.
			if(m_currentColor.IsKnownColor) {
				// System colors are known colors too, so they are checked first; every other known
				// color goes to the web page.
				if(m_currentColor.IsSystemColor) 
					SetEditorPage( EditorPage.System );
				else 
					SetEditorPage( EditorPage.Web );
			} else {
				// Keine benannte Farbe: Seite für benutzerdefinierte Farben aktivieren.
				m_llbColorList.UnCheckAll();
				SetEditorPage( EditorPage.User );
			}
		}

		/// <summary>Markiert die aktuelle Farbe in der Farbliste und macht sie sichtbar.</summary>
		private void SyncColorList() {
			int ix = m_colTblModel.GetIndexOf( m_currentColor );
			if(ix >= 0) {
				m_llbColorList.Check( ix );
				m_llbColorList.EnsureItemVisibility( ix );
			} else {
				// If the color is not in the list, nothing stays checked and the list scrolls to
				// the top.
				m_llbColorList.UnCheckAll();
				m_llbColorList.EnsureItemVisibility( 0 );
			}
		}


		private void SetItemPadding() {
			if(m_tsTbMain.Items.Count > 0) {
				ToolStripItem tItem = m_tsTbMain.Items[0];
				// Only 16-pixel icons get a 1-pixel padding; any other icon size gets none.
				if(m_tsTbMain.ImageScalingSize.Height == 16) {
					tItem.Padding = new Padding( 1 );
				} else {
					tItem.Padding = new Padding( 0 );
				}
			}
		}


		private void CalcPrefSize() {
			Size size = m_tsTbMain.PreferredSize;
			Size lblSize = GetColorListPrefSize();
			Size uctSize = m_userColorTables.L_PreferredSize;
			int w = 0;
			int h = 0;
			w = Math.Max( size.Width, lblSize.Width );
			w = Math.Max( w, uctSize.Width );
			h = Math.Max( lblSize.Height, uctSize.Height );
			// Example: tables 200 high, margin 1, toolbar 25 give a preferred height of 226.
			h = h + STN_TOPMARGIN + size.Height;
			m_prefSize = new Size( w, h );
		}


		/// <summary>Ermittlung der grundlegenden Größe der beiden Farbtabellen.</summary>
		private Size GetColorListPrefSize() {
			Size size = m_llbColorList.L_PreferredSize;
			int maxWidth = size.Width;
			int maxHeight = size.Height;
			// The model type is switched for a moment to measure both named lists, and then
			// restored so the shown page does not change.
			CXColorTblModel.ColorType oldtype = m_colTblModel.NamedColorType;
			CXColorTblModel.ColorType mtype = CXColorTblModel.ColorType.Web;
			if(m_colTblModel.NamedColorType == CXColorTblModel.ColorType.Web) {
				mtype = CXColorTblModel.ColorType.System;
			}
			m_colTblModel.NamedColorType = mtype;
			size = m_llbColorList.L_PreferredSize;
			maxWidth = Math.Max( maxWidth, size.Width );
			maxHeight = Math.Max( maxHeight, size.Height );
			m_colTblModel.NamedColorType = oldtype;
			return new Size( maxWidth, maxHeight );
		}


		/// <summary>
		/// Layoutparameter entsprechend der ggf. gesetzten Seite neuberechnen.
		/// </summary>
		private void CalcLayout() {
			// Höhe Toolbar
			int tHeight = m_tsTbMain.PreferredSize.Height;
			// Colorls
			m_llbColorList.Top = m_tsTbMain.Bottom;
			m_userColorTables.Top = m_llbColorList.Top;
			// Tabellenhöhe einstellen
			Size wSize = new Size( ClientRectangle.Width, ClientRectangle.Height - m_tsTbMain.Height - STN_TOPMARGIN );
			m_llbColorList.Size = wSize;
			m_userColorTables.Size = wSize;
		}


		/// <summary>Zeichenschriftart ist geändert worden</summary>
		protected override void OnFontChanged(EventArgs e) {
			base.OnFontChanged( e );
			// OnFontChanged can fire during base construction, before the toolbar exists.
			if(m_tsTbMain != null) {
				m_tsTbMain.Font = Font;
				CalcPrefSize();
			}
		}


		protected override void OnResize( EventArgs e ) {
			base.OnResize( e );
			CalcLayout();
		}


		/// <summary>
		/// Ereignis für die Auswahl eines Elements der Farbliste: übernimmt die Farbe und fügt 
		/// sie in die zuletzt verwendeten Farben ein.
		/// </summary>
		private void m_llbColorList_ItemManSelectedEvent( object sender, System.EventArgs e) {
			// The list is taken as an index into the model; the picked color also goes to the top
			// of the last-used list.
			m_currentColor = m_colTblModel.GetColor( m_llbColorList.GetCurrentSelectedItemIndex() );
			m_userColorTables.InsertAsLastColor( CurrentColor );
			FireL_ValueAccepted();
		}

		/// <summary>
		/// Reaktion auf einen Klick auf eine auf einer Anwenderfarbetabelle: Farbe in den 
		/// "letzten Farben"-Block einfügen und einen Farbänderungsvorgang anzeigen.
		/// </summary>
		/// <param name="sender">m_userColorTables</param>
		/// <param name="e">noch nicht ausgewertet</param>
		private void OnColorManSelected_userColorTables( object sender, System.EventArgs e) {
			// Only a CXUserColorCtl sender supplies a color; other senders are ignored.
			if(sender is CXUserColorCtl) {
				CXUserColorCtl userColorCtl = (CXUserColorCtl)sender;
				m_currentColor = userColorCtl.CurrentColor;
				m_userColorTables.InsertAsLastColor( CurrentColor );
				FireL_ValueAccepted();
			}
		}

		/// <summary>Bildausschnitts- und Toolbarsteuerungsabhängige Höhe anpassen.</summary>
		private void OnToolStripStyleChanged_ltsMainTB( object sender, EventArgs e ) {
			CalcPrefSize();
			CalcLayout();
		}



		/// <summary>
		/// The icon size changes the padding rule, so padding is set again before the sizes are
		/// recomputed.
		/// </summary>
		private void OnIconStyleChanged_ltsMainTB( object sender, EventArgs e ) {
			SetItemPadding();
			CalcPrefSize();
			CalcLayout();
		}
 
		#endregion Private Methoden
	}
}
