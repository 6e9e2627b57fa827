/*
 * Holds one UI theme: colors, styled elements, fonts and toolstrip styles, plus brush, pen and
 * image collections that are emptied whenever colors change. Static properties reach a lazily
 * created shared instance, while further instances can be built as temporary themes and used
 * through the Inst properties. Load hands the theme and a path to CXThemeStorage; on success it
 * raises every change event, and on failure it applies hard-coded toolstrip settings instead.
 * LoadFrom and GetStorageItem convert between the theme and a tree of storage items keyed by the
 * section names below.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Theme
{
	public class CXUITheme
	{
		/// <summary>
		/// Section names under the root storage item; LoadFrom matches on them and GetStorageItem
		/// writes them, so renaming one stops themes saved under the old name from loading that
		/// section.
		/// </summary>
		const string STN_ITEMNAME_COLORS = "colors";
		const string STN_ITEMNAME_FONTS = "fonts";
		const string STN_ITEMNAME_TOOLSTRIPS = "toolstrips";
		const string STN_ITEMNAME_STYLEDELS = "styled_els";
	
		/// <summary>
		/// Created on first use of SInst; every static property below reads and writes this
		/// instance only.
		/// </summary>
		static CXUITheme sm_inst;
		string m_version;
		string m_baseThemeName;
		string m_themePath;
		CXUIColors m_colors;
		CXBrushes m_brushes;
		CXPens m_pens;
		CXStyledElements m_styledElements;
		CXFonts m_fonts;
		CXImages m_images;
		CXStyledToolStrips m_toolStrips;
		/// <summary>
		/// Set only in the constructor; the shared instance made by SInst always has false.
		/// </summary>
		bool m_isTempTheme;
		
		public event EventHandler ColorsChangedEvent;
		public event EventHandler IconStyleChangedEvent;
		public event EventHandler ToolStripStyleChanged;
		public event EventHandler StandardAppFontChanged;
		public event EventHandler TabCtlSizeRelChangedEvent;
		public event EventHandler TabCtlControlBoxChangedEvent;
		public event EventHandler GenControlStyleChangedEvent;
		public event EventHandler StartPageStyleChangedEvent;
		
		/// <summary>
		/// All sub-objects are created at once by L_Init, so every member is non-null from here
		/// until L_Dispose.
		/// </summary>
		internal CXUITheme( bool isTempTheme ) {
			m_isTempTheme = isTempTheme;
			L_Init();
		}
		
		/// <summary>
		/// m_colors doubles as the "not yet disposed" marker, so a second call does nothing; after
		/// the first call every member is null and the instance must not be used again.
		/// </summary>
		internal void L_Dispose() {
			if( m_colors != null ) {
				m_colors.L_Dispose();
				m_colors = null;
				m_brushes.Clear();
				m_brushes = null;
				m_pens.Clear();
				m_pens = null;
				m_styledElements.L_Dispose();
				m_styledElements = null;
				m_fonts.L_Dispose();
				m_fonts = null;
				m_images.Clear();
				m_images = null;
				m_toolStrips.L_Dispose();
				m_toolStrips = null;
			}
		}
		
		/// <summary>
		/// Called only from the constructor; the sub-objects taking this get a reference back to
		/// the theme that owns them.
		/// </summary>
		private void L_Init() {
			m_version = "1.0";
			m_baseThemeName = null;
			m_themePath = null;
			
			m_colors = new CXUIColors( this );
			m_brushes = new CXBrushes();
			m_pens = new CXPens();
			m_styledElements = new CXStyledElements( this );
			m_fonts = new CXFonts( this );
			m_images = new CXImages();
			m_toolStrips = new CXStyledToolStrips( this );
		}
				
		/// <summary>
		/// Colors are reset first, then the brush, pen and image collections are emptied, and only
		/// then is the event raised, so handlers that draw already see the reset state.
		/// </summary>
		private void InnerResetColorDeps() {
			m_colors.ResetColorDeps();
			m_brushes.Clear();
			m_pens.Clear();
			m_styledElements.ResetColorDeps();
			m_images.Clear();
			m_toolStrips.ResetColorDeps();
			
			OnColorsChangedEvent();
		}
		
		/// <summary>
		/// Unlike InnerResetColorDeps, this also resets fonts, version, base name and path and
		/// raises no event; LoadFrom calls it first so anything missing from the storage item falls
		/// back to standards rather than keeping the previous theme's values.
		/// </summary>
		private void ResetToStandards() {
			m_version = "1.0";
			m_baseThemeName = null;
			m_themePath = null;
			
			m_colors.ResetToStandards();
			m_brushes.Clear();
			m_pens.Clear();
			m_styledElements.ResetToStandards();
			m_fonts.ResetToStandards();
			m_images.Clear();
			m_toolStrips.ResetToStandards();
		}
		
		//
		//	Properties
		//
		internal static CXUITheme SInst {
			get {
				if( null == sm_inst ) {
					sm_inst = new CXUITheme( false );
				}
				return sm_inst;
			}
		}
		
#region: Init
		
		//
		//	Fallback toolstrip settings, used when the theme storage could not be loaded
		//
		private void InitBaseSettings() {
			// baseClr is the menu bar color and comes back as border and fore color of pressed and
			// checked items, hotColor marks selected and pressed drop-down items, and hotColor2
			// borders checked item images.
			Color baseClr =	Color.FromArgb( 40, 60, 80 );
			Color hotColor =	Color.FromArgb( 120, 135, 150 );
			Color hotColor2 = Color.FromArgb( 160, 170, 180 );
			
			m_toolStrips.TSMenu.Main.Color = baseClr;
			m_toolStrips.TSMenu.Main.ForeColor = Color.White;
			m_toolStrips.TSMenu.Main.VisualStyle = CXVisualControlStyle.Shiny;
			m_toolStrips.TSMenu.Main.Percentage = 40;
			m_toolStrips.TSMenu.MainItemSelected.Color = Color.FromArgb( 105, 120, 135 );
			m_toolStrips.TSMenu.MainItemSelected.ForeColor = Color.White;
			m_toolStrips.TSMenu.MainItemSelected.VisualStyle = CXVisualControlStyle.Shiny;
			m_toolStrips.TSMenu.MainItemSelected.Percentage = 60;
			m_toolStrips.TSMenu.MainItemSelected.BorderColor = baseClr;
			m_toolStrips.TSMenu.MainItemSelected.RoundedType = CXStyledBordered.CXRoundedType.All;
			m_toolStrips.TSMenu.MainItemSelected.RoundedIntens = CXStyledBordered.CXRoundedIntens.Weak;
			m_toolStrips.TSMenu.MainItemPressed.Color = Color.White;
			m_toolStrips.TSMenu.MainItemPressed.ForeColor = baseClr;
			m_toolStrips.TSMenu.MainItemPressed.VisualStyle = CXVisualControlStyle.ContWarped;
			m_toolStrips.TSMenu.MainItemPressed.Percentage = 10;
			m_toolStrips.TSMenu.MainItemPressed.BorderColor = hotColor;
			m_toolStrips.TSMenu.MainItemPressed.RoundedType = CXStyledBordered.CXRoundedType.Top;
			m_toolStrips.TSMenu.MainItemPressed.RoundedIntens = CXStyledBordered.CXRoundedIntens.Weak;
			m_toolStrips.TSMenu.DropDown.Color = Color.White;
			m_toolStrips.TSMenu.DropDown.ForeColor = Colors.WinTextNormal;
			m_toolStrips.TSMenu.ImageMargin.Color = Color.FromArgb( 247, 248, 250 );
			m_toolStrips.TSMenu.ImageMargin.VisualStyle = CXVisualControlStyle.Shaded;
			m_toolStrips.TSMenu.ImageMargin.Percentage = 5;
			m_toolStrips.TSMenu.ItemSelected.Color = hotColor;
			m_toolStrips.TSMenu.ItemSelected.ForeColor = Color.White;
			m_toolStrips.TSMenu.ItemSelected.VisualStyle = CXVisualControlStyle.Warped;
			m_toolStrips.TSMenu.ItemSelected.Percentage = 50;
			m_toolStrips.TSMenu.ItemSelected.BorderColor = Color.White;
			m_toolStrips.TSMenu.ItemSelected.RoundedType = CXStyledBordered.CXRoundedType.All;
			m_toolStrips.TSMenu.ItemSelected.RoundedIntens = CXStyledBordered.CXRoundedIntens.Light;
			m_toolStrips.TSMenu.ItemPressed.Color = hotColor;
			m_toolStrips.TSMenu.ItemPressed.ForeColor = Color.White;
			m_toolStrips.TSMenu.ItemPressed.VisualStyle = CXVisualControlStyle.Flat;
			// CopyBorderFrom reads ItemSelected as it stands now, so ItemSelected must be
			// completely set before these copies or they would take stale border values.
			m_toolStrips.TSMenu.ItemPressed.CopyBorderFrom( m_toolStrips.TSMenu.ItemSelected );
			m_toolStrips.TSMenu.ItemSelectedDisabled.CopyBorderFrom( m_toolStrips.TSMenu.ItemSelected );
			// Overrides only the border color after copying the rest of the border from
			// ItemSelected.
			m_toolStrips.TSMenu.ItemSelectedDisabled.BorderColor = hotColor;
			m_toolStrips.TSMenu.ItemImageChecked.Color = Color.White;
			m_toolStrips.TSMenu.ItemImageChecked.ForeColor = baseClr;
			m_toolStrips.TSMenu.ItemImageChecked.VisualStyle = CXVisualControlStyle.ContWarped;
			m_toolStrips.TSMenu.ItemImageChecked.Percentage = 10;
			// The copied border color is replaced with hotColor2 on the next line; the two
			// following items copy their border from ItemImageChecked afterwards and so inherit
			// hotColor2 too.
			m_toolStrips.TSMenu.ItemImageChecked.CopyBorderFrom( m_toolStrips.TSMenu.ItemSelected );
			m_toolStrips.TSMenu.ItemImageChecked.BorderColor = hotColor2;
			m_toolStrips.TSMenu.ItemImageCheckedSelected.Color = Color.FromArgb( 230, 235, 240 );
			m_toolStrips.TSMenu.ItemImageCheckedSelected.VisualStyle = CXVisualControlStyle.ContWarped;
			m_toolStrips.TSMenu.ItemImageCheckedSelected.Percentage = 10;
			m_toolStrips.TSMenu.ItemImageCheckedSelected.CopyBorderFrom( m_toolStrips.TSMenu.ItemImageChecked );
			m_toolStrips.TSMenu.ItemImageCheckedPressed.Color = Color.FromArgb( 230, 235, 240 );
			m_toolStrips.TSMenu.ItemImageCheckedPressed.VisualStyle = CXVisualControlStyle.ContWarped;
			m_toolStrips.TSMenu.ItemImageCheckedPressed.Percentage = 10;
			m_toolStrips.TSMenu.ItemImageCheckedPressed.CopyBorderFrom( m_toolStrips.TSMenu.ItemImageChecked );
			
			m_toolStrips.MainToolbar.TSStyle.Color = Color.FromArgb( 213, 216, 219 );
			m_toolStrips.MainToolbar.TSStyle.ForeColor = Color.Black;
			m_toolStrips.MainToolbar.TSStyle.VisualStyle = CXVisualControlStyle.LinearDarker;
			m_toolStrips.MainToolbar.TSStyle.Percentage = 20;
			m_toolStrips.MainToolbar.TSStyle.TwistOnOrientation = true;
			m_toolStrips.MainToolbar.HorizontalVPad = 4;
			m_toolStrips.MainToolbar.HorizontalHPad = 4;
			m_toolStrips.MainToolbar.VerticalVPad = 6;
			m_toolStrips.MainToolbar.VerticalHPad = 2;
			m_toolStrips.MainToolbar.BuildItemGroups = true;
			m_toolStrips.MainToolbar.RoundedIntens = CXStyledBordered.CXRoundedIntens.Light;
			m_toolStrips.MainToolbar.Item.Color = Color.White;
			m_toolStrips.MainToolbar.Item.ForeColor = Color.Black;
			m_toolStrips.MainToolbar.Item.VisualStyle = CXVisualControlStyle.LinearDarker;
			m_toolStrips.MainToolbar.Item.Percentage = 35;
			m_toolStrips.MainToolbar.Item.BorderColor = Color.FromArgb( 143, 146, 149 );
			// CopyFrom takes the whole style of Item, including LinearDarker, 35 percent and its
			// border, and only the color is changed afterwards.
			m_toolStrips.MainToolbar.ItemSelected.CopyFrom( m_toolStrips.MainToolbar.Item );
			m_toolStrips.MainToolbar.ItemSelected.Color = Color.FromArgb( 222, 237, 255 );
			m_toolStrips.MainToolbar.ItemDisabled.Color = Color.White;
			m_toolStrips.MainToolbar.ItemDisabled.ForeColor = Color.DarkGray;
			m_toolStrips.MainToolbar.ItemDisabled.VisualStyle = CXVisualControlStyle.LinearDarker;
			m_toolStrips.MainToolbar.ItemDisabled.Percentage = 35;
			m_toolStrips.MainToolbar.ItemDisabled.BorderColor = m_toolStrips.MainToolbar.Item.BorderColor;
			m_toolStrips.MainToolbar.ItemChecked.Color = Color.FromArgb( 140, 150, 160 );
			m_toolStrips.MainToolbar.ItemChecked.ForeColor = Color.Black;
			m_toolStrips.MainToolbar.ItemChecked.VisualStyle = CXVisualControlStyle.LinearBrighter;
			m_toolStrips.MainToolbar.ItemChecked.Percentage = 80;
			m_toolStrips.MainToolbar.ItemChecked.BorderColor = m_toolStrips.MainToolbar.Item.BorderColor;
			// Runs after ItemSelected got its own color, so the checked-selected state keeps that
			// color and differs only by the 270 angle.
			m_toolStrips.MainToolbar.ItemSelectedChecked.CopyFrom( m_toolStrips.MainToolbar.ItemSelected );
			m_toolStrips.MainToolbar.ItemSelectedChecked.Angle = 270;
			m_toolStrips.MainToolbar.ItemPressed.Color = Color.FromArgb( 202, 222, 245 );
			m_toolStrips.MainToolbar.ItemPressed.ForeColor = Color.Black;
			m_toolStrips.MainToolbar.ItemPressed.VisualStyle = CXVisualControlStyle.Shaded;
			m_toolStrips.MainToolbar.ItemPressed.Percentage = 20;
			m_toolStrips.MainToolbar.ItemPressed.Angle = 270;
			m_toolStrips.MainToolbar.ItemPressed.BorderColor = m_toolStrips.MainToolbar.Item.BorderColor;
			// The overflow button starts from the toolbar background, including
			// TwistOnOrientation, and is then lightened to white at 30 percent.
			m_toolStrips.MainToolbar.OverflowButton.CopyFrom( m_toolStrips.MainToolbar.TSStyle );
			m_toolStrips.MainToolbar.OverflowButton.Color = Color.White;
			m_toolStrips.MainToolbar.OverflowButton.Percentage = 30;
			// Copies the finished ItemSelected and ItemPressed states, so those must be set above
			// before these lines.
			m_toolStrips.MainToolbar.OverflowButtonSelected.CopyFrom( m_toolStrips.MainToolbar.ItemSelected );
			m_toolStrips.MainToolbar.OverflowButtonSelected.TwistOnOrientation = true;
			m_toolStrips.MainToolbar.OverflowButtonPressed.CopyFrom( m_toolStrips.MainToolbar.ItemPressed );
			m_toolStrips.MainToolbar.OverflowButtonPressed.TwistOnOrientation = true;
			m_toolStrips.MainToolbar.OverflowDropDown.Color = Color.FromArgb( 210, 212, 214 );
			m_toolStrips.MainToolbar.OverflowDropDown.ForeColor = m_toolStrips.MainToolbar.TSStyle.ForeColor;
			m_toolStrips.MainToolbar.OverflowDropDown.VisualStyle = CXVisualControlStyle.LinearBrighter;
			m_toolStrips.MainToolbar.OverflowDropDown.Percentage = 10;
			
			// Grouping and rounding come from MainToolbar, which is why the main toolbar is set up
			// first.
			m_toolStrips.SubWinToolbar.BuildItemGroups = m_toolStrips.MainToolbar.BuildItemGroups;
			m_toolStrips.SubWinToolbar.RoundedIntens = m_toolStrips.MainToolbar.RoundedIntens;
			m_toolStrips.SubWinToolbar.HorizontalVPad = 2;
			m_toolStrips.SubWinToolbar.HorizontalHPad = 3;
			m_toolStrips.SubWinToolbar.Item.Color = Color.White;
			m_toolStrips.SubWinToolbar.Item.VisualStyle = CXVisualControlStyle.LinearDarker;
			m_toolStrips.SubWinToolbar.Item.Percentage = 20;
			m_toolStrips.SubWinToolbar.Item.BorderColor = Color.FromArgb( 183, 186, 189 );
			m_toolStrips.SubWinToolbar.ItemSelected.CopyFrom( m_toolStrips.SubWinToolbar.Item );
			m_toolStrips.SubWinToolbar.ItemSelected.Color = Color.FromArgb( 227, 242, 255 );
			m_toolStrips.SubWinToolbar.ItemDisabled.BorderColor = m_toolStrips.SubWinToolbar.Item.BorderColor;
			m_toolStrips.SubWinToolbar.ItemChecked.Color = Color.FromArgb( 160, 170, 180 );
			m_toolStrips.SubWinToolbar.ItemChecked.ForeColor = Color.Black;
			m_toolStrips.SubWinToolbar.ItemChecked.VisualStyle = CXVisualControlStyle.LinearBrighter;
			m_toolStrips.SubWinToolbar.ItemChecked.Percentage = 80;
			m_toolStrips.SubWinToolbar.ItemChecked.BorderColor = m_toolStrips.SubWinToolbar.Item.BorderColor;
			m_toolStrips.SubWinToolbar.ItemSelectedChecked.CopyFrom( m_toolStrips.SubWinToolbar.ItemSelected );
			m_toolStrips.SubWinToolbar.ItemSelectedChecked.Angle = 270;
			m_toolStrips.SubWinToolbar.ItemPressed.Color = Color.FromArgb( 217, 230, 248 );
			m_toolStrips.SubWinToolbar.ItemPressed.ForeColor = Color.Black;
			m_toolStrips.SubWinToolbar.ItemPressed.VisualStyle = CXVisualControlStyle.Shaded;
			m_toolStrips.SubWinToolbar.ItemPressed.Percentage = 20;
			m_toolStrips.SubWinToolbar.ItemPressed.Angle = 270;
			m_toolStrips.SubWinToolbar.ItemPressed.BorderColor = m_toolStrips.MainToolbar.Item.BorderColor;
			// All four overflow styles are copied wholesale from the main toolbar, so the
			// sub-window toolbar's overflow looks the same.
			m_toolStrips.SubWinToolbar.OverflowButton.CopyFrom( m_toolStrips.MainToolbar.OverflowButton );
			m_toolStrips.SubWinToolbar.OverflowButtonSelected.CopyFrom( m_toolStrips.MainToolbar.OverflowButtonSelected );
			m_toolStrips.SubWinToolbar.OverflowButtonPressed.CopyFrom( m_toolStrips.MainToolbar.OverflowButtonPressed );
			m_toolStrips.SubWinToolbar.OverflowDropDown.CopyFrom( m_toolStrips.MainToolbar.OverflowDropDown );

			// The status bar takes the main toolbar background and only changes its percentage
			// from 20 to 25.
			m_toolStrips.Statusbar.TSStyle.CopyFrom( m_toolStrips.MainToolbar.TSStyle );
			m_toolStrips.Statusbar.TSStyle.Percentage = 25;
			m_toolStrips.Statusbar.SeparatorColor.Value = Color.FromArgb( 123, 126, 129 );
		}
#endregion
		
		//
		//	Main (and only) method for loading a theme. Task of this very method 
		//	is to 'detect' the path of theme archieve and call CXThemeStorage.LoadTheme()
		//
		internal Exception Load() {
			// Delegates with a null path; how that null is resolved is left to
			// CXThemeStorage.LoadTheme.
			return Load( null );
		}
		//
		//	The above one passes null to call this one
		//
		internal Exception Load( string aThemePath ) {
			// The result is returned, not thrown: null means success, anything else is the failure
			// to report.
			Exception e = CXThemeStorage.LoadTheme(
				this,
				aThemePath
			);
			if( null != e ) {
			//	Failed loading theme storage, to avoid non-defined sub-set params we
			//	should init IconedToolStrip settings as they're standard in CXToolStrip
				InitBaseSettings();
				m_toolStrips.SetToolStripStyle( CXToolStripStyle.Base, true, true );
			}
			else {
			//	Fire theme change events
				OnStandardAppFontChanged();
				FireColorsChangedEvent();
				OnToolStripStyleChanged();
				OnIconStyleChangedEvent();
				OnTabCtlSizeRelChanged();
				OnTabCtlControlBoxChanged();
				OnGenControlStyleChanged();
				OnStartPageStyleChanged();
			}
			return e;
		}
		internal void Save() {
			Save( null );
		}
		/// <summary>
		/// Whatever SaveTheme returns is not passed on to the caller.
		/// </summary>
		internal void Save( string aThemePath ) {
			CXThemeStorage.SaveTheme(
				this,
				aThemePath
			);
		}
		
		//	Methods for themestorage storing
		//
		internal void LoadFrom( CXThemeStorageItem aStrgItem ) {
			// A null item leaves the theme untouched; no reset to standards takes place.
			if( aStrgItem == null ) return;
			
		//	Reset members to their defaults
			ResetToStandards();
		//	Load members one by one
			foreach( KeyValuePair<string, string> kvp in aStrgItem.Properties ) {
				// Unknown keys are ignored; if a key appears twice, the later value wins.
				switch( kvp.Key ) {
				case "version":
					m_version = kvp.Value;
					break;
				case "base":
					m_baseThemeName = kvp.Value;
					break;
				}
			}
			// Sections are dispatched by name, so their order does not matter and unknown names
			// are skipped; no events are raised here, Load does that after storage succeeds.
			foreach( CXThemeStorageItem subStrgItem in aStrgItem.SubItems ) {
				switch( subStrgItem.Name ) {
				case STN_ITEMNAME_COLORS:
					m_colors.LoadFrom( subStrgItem );
					break;
				case STN_ITEMNAME_FONTS:
					m_fonts.LoadFrom( subStrgItem );
					break;
				case STN_ITEMNAME_TOOLSTRIPS:
					m_toolStrips.LoadFrom( subStrgItem );
					break;
				case STN_ITEMNAME_STYLEDELS:
					m_styledElements.LoadFrom( subStrgItem );
					break;
				}
			}
		}
		
		internal CXThemeStorageItem GetStorageItem() {
			// Builds the same shape LoadFrom reads back: a "theme" root with version and base
			// properties and the four named sections.
			CXThemeStorageItem root = new CXThemeStorageItem( "theme" );
			
		//	save version
			root.AddProperty( "version", m_version );
			
		//	save base theme name
			root.AddProperty( "base", m_baseThemeName );
			
		//	save colors
			CXThemeStorageItem item = root.AddSubItem( STN_ITEMNAME_COLORS );
			m_colors.SaveTo( item );

		//	save fonts
			item = root.AddSubItem( STN_ITEMNAME_FONTS );
			m_fonts.SaveTo( item );
			
		//	save toolstrips
			item = root.AddSubItem( STN_ITEMNAME_TOOLSTRIPS );
			m_toolStrips.SaveTo( item );

		//	save styledels
			item = root.AddSubItem( STN_ITEMNAME_STYLEDELS );
			m_styledElements.SaveTo( item );
			
			return root;
		}
		
#region: Statics
		
		/// <summary>
		/// Any static property creates the shared instance on first access; Path and InstPath read
		/// the same field when the instance is the shared one.
		/// </summary>
		public static string Path {
			get { return SInst.m_themePath; }
			internal set { SInst.m_themePath = value; }
		}
		public static string CurrThemeBase {
			get { return SInst.m_baseThemeName; }
			internal set { SInst.m_baseThemeName = value; }
		}
		
		public static CXUIColors Colors {
			get { return SInst.m_colors; }
		}
		public static CXBrushes Brushes {
			get { return SInst.m_brushes; }
		}
		public static CXPens Pens {
			get { return SInst.m_pens; }
		}
		public static CXStyledElements StyledElements {
			get { return SInst.m_styledElements; }
		}
		public static CXFonts Fonts {
			get { return SInst.m_fonts; }
		}
		public static CXImages Images {
			get { return SInst.m_images; }
		}
		public static CXStyledToolStrips ToolStrips {
			get { return SInst.m_toolStrips; }
		}
		
		
		/// <summary>
		/// Acts on the shared instance only; a temporary theme resets its own dependents through
		/// FireColorsChangedEvent.
		/// </summary>
		public static void ResetColorDeps() {
			SInst.InnerResetColorDeps();
		}
#endregion
		
#region: Props
		
		public bool IsTempTheme {
			get { return m_isTempTheme; }
		}
		/// <summary>
		/// The Inst properties act on this instance, unlike the statics above, which always use the
		/// shared one.
		/// </summary>
		public string InstPath {
			get { return m_themePath; }
			internal set { m_themePath = value; }
		}
		public string BaseThemeName {
			get { return m_baseThemeName; }
			internal set { m_baseThemeName = value; }
		}
		
		public CXUIColors InstColors {
			get { return m_colors; }
		}
		public CXStyledElements InstStyledElements {
			get { return m_styledElements; }
		}
		public CXFonts InstFonts {
			get { return m_fonts; }
		}
		public CXStyledToolStrips InstToolStrips {
			get { return m_toolStrips; }
		}
#endregion
		
#region: Methods
		
		//
		//	Ensures the base theme has a non-empty name
		//
		internal void EnsureThemeBaseName() {
			// Requires m_themePath to be set and its file name to end in the four characters of
			// ".cth"; for example ".../Dark.cth" gives "Dark", while a shorter file name makes
			// Remove throw.
			if( string.IsNullOrEmpty( m_baseThemeName ) ) {
			//	Use theme archieve base file name, it cannot be empty
				FileInfo fi = new FileInfo( m_themePath );
				string baseThemeName = fi.Name.Remove(
					fi.Name.Length - ".cth".Length
				);
			//	A theme in the application's startup dir is a system theme,
			//	its name is taken from the localized resources
				if( m_themePath.StartsWith(
						Application.StartupPath
					) )
				{
					baseThemeName = "dlgPrefThemeSysTheme" + baseThemeName;
					baseThemeName = CXResMan.RM.GetString( baseThemeName );
				}

				m_baseThemeName = baseThemeName;
			}
		}
		
		//
		//	Method which simply copies all settings from the given set
		//
		internal void CopyFrom( CXUITheme aSourceTheme ) {
			// Version, name, path and the four settings groups are copied; brushes, pens and
			// images are emptied instead of copied, no event is raised, and IsTempTheme keeps this
			// instance's value.
			m_version = aSourceTheme.m_version;
			m_baseThemeName = aSourceTheme.m_baseThemeName;
			m_themePath = aSourceTheme.m_themePath;
			m_colors.CopyFrom( aSourceTheme.m_colors );
			m_styledElements.CopyFrom( aSourceTheme.m_styledElements );
			m_fonts.CopyFrom( aSourceTheme.m_fonts );
			m_toolStrips.CopyFrom( aSourceTheme.m_toolStrips );
			m_brushes.Clear();
			m_pens.Clear();
			m_images.Clear();
		}
		
#endregion

#region: Events
		/// <summary>
		/// Entry point for color changes; calling OnColorsChangedEvent alone would raise the event
		/// without emptying brushes, pens and images.
		/// </summary>
		internal void FireColorsChangedEvent() {
			InnerResetColorDeps();
		}
		internal void OnColorsChangedEvent() {
			// Each On method raises its event only when a handler is attached, with this instance
			// as sender, so handlers on a temporary theme receive that theme.
			if( ColorsChangedEvent != null )
				ColorsChangedEvent( this, EventArgs.Empty );
		}
		internal void OnIconStyleChangedEvent() {
			if( IconStyleChangedEvent != null )
				IconStyleChangedEvent( this, EventArgs.Empty );
		}
		internal void OnToolStripStyleChanged() {
			if( ToolStripStyleChanged != null )
				ToolStripStyleChanged( this, EventArgs.Empty );
		}
		internal void OnStandardAppFontChanged() {
			if( StandardAppFontChanged != null )
				StandardAppFontChanged( this, EventArgs.Empty );
		}
		internal void OnTabCtlSizeRelChanged() {
			if( TabCtlSizeRelChangedEvent != null )
				TabCtlSizeRelChangedEvent( this, EventArgs.Empty );
		}
		internal void OnTabCtlControlBoxChanged() {
			if( TabCtlControlBoxChangedEvent != null )
				TabCtlControlBoxChangedEvent( this, EventArgs.Empty );
		}
		internal void OnGenControlStyleChanged() {
			if( GenControlStyleChangedEvent != null )
				GenControlStyleChangedEvent( this, EventArgs.Empty );
		}
		internal void OnStartPageStyleChanged() {
			if( StartPageStyleChangedEvent != null )
				StartPageStyleChangedEvent( this, EventArgs.Empty );
		}
#endregion
	}
}
