using System.Collections.Generic;
using System.Drawing;

using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Theme
{
	/// <summary>
	/// The colours of a theme. The base colours default to the system colours; the application
	/// colours default to values worked out from the base colours, which are cached until
	/// ResetColorDeps. Mixed colours (e.g. ControlLittleWin: control with a little window colour)
	/// are worked out on every read. Only user overrides (CoreValue) are saved.
	/// </summary>
	public class CXUIColors
	{
		// mixing weights of the first colour in percent
		const int STN_LITTLE = 85;
		const int STN_MIN = 70;
		const int STN_DISABLED = 45;
		const int STN_HEAVY_DISABLED = 25;

		CXUITheme m_theme;
		// all colours by their storage name, in declaration order
		Dictionary<string, CXUIColor> m_colors;
		// the application colours, whose standard value is derived from the base colours
		List<CXUIColor> m_derived;

		CXUIColor m_activeCaption, m_activeCaptionText, m_control, m_controlDark, m_controlDarkDark,
			m_controlLightLight, m_controlText, m_highlight, m_highlightText, m_inactiveCaption,
			m_inactiveCaptionText, m_info, m_infoText, m_menu, m_menuText, m_window, m_windowText;
		CXUIColor m_docEdit, m_imageDevice, m_mediaDevice, m_linkText, m_menuModern, m_menuModernSeparator,
			m_menuModernText, m_subWinFrame, m_subWinFrameText, m_suppWindow, m_suppWindowText, m_textEditGen,
			m_textEditGenText, m_tileWinBorderActive, m_tileWinBorderInactive, m_toolWindow, m_toolWindowText,
			m_xmlElementType, m_xmlElementTypeText;

		internal CXUIColors( CXUITheme aTheme ) {
			m_theme = aTheme;
			L_Init();
		}

		internal void L_Dispose() {
			if( m_colors != null ) {
				foreach( CXUIColor col in m_colors.Values ) {
					col.L_Dispose();
				}
				m_colors = null;
				m_derived = null;
				m_theme = null;
			}
		}

		private void L_Init() {
			m_colors = new Dictionary<string, CXUIColor>();
			m_derived = new List<CXUIColor>();

			m_activeCaption			= NewBaseColor( "activecaption", SystemColors.ActiveCaption );
			m_activeCaptionText		= NewBaseColor( "activecaptiontext", SystemColors.ActiveCaptionText );
			m_control				= NewBaseColor( "control", SystemColors.Control );
			m_controlDark			= NewBaseColor( "controldark", SystemColors.ControlDark );
			m_controlDarkDark		= NewBaseColor( "controldarkdark", SystemColors.ControlDarkDark );
			m_controlLightLight		= NewBaseColor( "controllightlight", SystemColors.ControlLightLight );
			m_controlText			= NewBaseColor( "controltext", SystemColors.ControlText );
			m_highlight				= NewBaseColor( "highlight", SystemColors.Highlight );
			m_highlightText			= NewBaseColor( "highlighttext", SystemColors.HighlightText );
			m_inactiveCaption		= NewBaseColor( "inactivecaption", SystemColors.InactiveCaption );
			m_inactiveCaptionText	= NewBaseColor( "inactivecaptiontext", SystemColors.InactiveCaptionText );
			m_info					= NewBaseColor( "info", SystemColors.Info );
			m_infoText				= NewBaseColor( "infotext", SystemColors.InfoText );
			m_menu					= NewBaseColor( "menu", SystemColors.Menu );
			m_menuText				= NewBaseColor( "menutext", SystemColors.MenuText );
			m_window				= NewBaseColor( "window", SystemColors.Window );
			m_windowText			= NewBaseColor( "windowtext", SystemColors.WindowText );

			m_docEdit				= NewDerivedColor( "docedit" );
			m_imageDevice			= NewDerivedColor( "imagedevice" );
			m_mediaDevice			= NewDerivedColor( "mediadevice" );
			m_linkText				= NewDerivedColor( "linktext" );
			m_menuModern			= NewDerivedColor( "menumodern" );
			m_menuModernSeparator	= NewDerivedColor( "menumodernseparator" );
			m_menuModernText		= NewDerivedColor( "menumoderntext" );
			m_subWinFrame			= NewDerivedColor( "subwinframe" );
			m_subWinFrameText		= NewDerivedColor( "subwinframetext" );
			m_suppWindow			= NewDerivedColor( "suppwindow" );
			m_suppWindowText		= NewDerivedColor( "suppwindowtext" );
			m_textEditGen			= NewDerivedColor( "texteditgen" );
			m_textEditGenText		= NewDerivedColor( "texteditgentext" );
			m_tileWinBorderActive	= NewDerivedColor( "tilewinborderactive" );
			m_tileWinBorderInactive	= NewDerivedColor( "tilewinborderinactive" );
			m_toolWindow			= NewDerivedColor( "toolwindow" );
			m_toolWindowText		= NewDerivedColor( "toolwindowtext" );
			m_xmlElementType		= NewDerivedColor( "xmlelementtype" );
			m_xmlElementTypeText	= NewDerivedColor( "xmlelementtypetext" );
		}

		private CXUIColor NewBaseColor( string aName, Color aStandard ) {
			CXUIColor col = new CXUIColor( m_theme );
			col.ValueCyreza = aStandard;
			m_colors.Add( aName, col );
			return col;
		}

		private CXUIColor NewDerivedColor( string aName ) {
			CXUIColor col = new CXUIColor( m_theme );
			m_colors.Add( aName, col );
			m_derived.Add( col );
			return col;
		}

		/// <summary>
		/// The derived standards are worked out anew on the next read.
		/// </summary>
		internal void ResetColorDeps() {
			foreach( CXUIColor col in m_derived ) {
				col.ValueCyreza = Color.Empty;
			}
		}

		internal void ResetToStandards() {
			foreach( CXUIColor col in m_colors.Values ) {
				col.ResetToStandards();
			}
			ResetColorDeps();
		}

		internal void LoadFrom( CXThemeStorageItem aStrgItem ) {
			if( aStrgItem == null ) return;

			// Unknown keys are ignored, so theme files with extra properties still load.
			CXUIColor col;
			foreach( KeyValuePair<string, string> prop in aStrgItem.Properties ) {
				if( m_colors.TryGetValue( prop.Key, out col ) ) {
					col.CoreValue = CXColorUtil.GetCxColor( prop.Value );
				}
			}
			ResetColorDeps();
		}

		internal void SaveTo( CXThemeStorageItem aStrgItem ) {
			// An empty core colour means the standard is in use, so nothing is written.
			foreach( KeyValuePair<string, CXUIColor> kvp in m_colors ) {
				if( !kvp.Value.CoreValue.IsEmpty ) {
					aStrgItem.AddProperty( kvp.Key, CXColorUtil.GetColorValueString( kvp.Value.CoreValue, true ) );
				}
			}
		}

		internal void CopyFrom( CXUIColors aSource ) {
			foreach( KeyValuePair<string, CXUIColor> kvp in aSource.m_colors ) {
				m_colors[kvp.Key].CopyFrom( kvp.Value );
			}
		}

		private CXUIColor Derived( CXUIColor aColor, Color aStandard ) {
			if( aColor.ValueCyreza.IsEmpty ) {	// not calculated yet
				aColor.ValueCyreza = aStandard;
			}
			return aColor;
		}

		private static Color Mix( Color aFirst, Color aSecond, int aPercOfFirst ) {
			return CXColorUtil.MixColorByPerc( aFirst, aSecond, aPercOfFirst );
		}

		#region base colours
		public CXUIColor ActiveCaption			{ get { return m_activeCaption; } }
		public CXUIColor ActiveCaptionText		{ get { return m_activeCaptionText; } }
		public CXUIColor Control				{ get { return m_control; } }
		public CXUIColor ControlDark			{ get { return m_controlDark; } }
		public CXUIColor ControlDarkDark		{ get { return m_controlDarkDark; } }
		public CXUIColor ControlLightLight		{ get { return m_controlLightLight; } }
		public CXUIColor ControlText			{ get { return m_controlText; } }
		public CXUIColor Highlight				{ get { return m_highlight; } }
		public CXUIColor HighlightText			{ get { return m_highlightText; } }
		public CXUIColor InactiveCaption		{ get { return m_inactiveCaption; } }
		public CXUIColor InactiveCaptionText	{ get { return m_inactiveCaptionText; } }
		public CXUIColor Info					{ get { return m_info; } }
		public CXUIColor InfoText				{ get { return m_infoText; } }
		public CXUIColor Menu					{ get { return m_menu; } }
		public CXUIColor MenuText				{ get { return m_menuText; } }
		public CXUIColor Window					{ get { return m_window; } }
		public CXUIColor WindowText				{ get { return m_windowText; } }
		#endregion

		#region application colours
		public CXUIColor DocEdit				{ get { return Derived( m_docEdit, Window.Value ); } }
		public CXUIColor ImageDevice			{ get { return Derived( m_imageDevice, ControlDark.Value ); } }
		public CXUIColor MediaDevice			{ get { return Derived( m_mediaDevice, ControlDarkDark.Value ); } }
		public CXUIColor LinkText				{ get { return Derived( m_linkText, SystemColors.HotTrack ); } }
		public CXUIColor MenuModern				{ get { return Derived( m_menuModern, WinLittleControl ); } }
		public CXUIColor MenuModernSeparator	{ get { return Derived( m_menuModernSeparator, ControlDark.Value ); } }
		public CXUIColor MenuModernText			{ get { return Derived( m_menuModernText, ControlText.Value ); } }
		public CXUIColor SubWinFrame			{ get { return Derived( m_subWinFrame, Control.Value ); } }
		public CXUIColor SubWinFrameText		{ get { return Derived( m_subWinFrameText, ControlText.Value ); } }
		public CXUIColor SuppWindow				{ get { return Derived( m_suppWindow, WinLittleControl ); } }
		public CXUIColor SuppWindowText			{ get { return Derived( m_suppWindowText, WindowText.Value ); } }
		public CXUIColor TextEditGen			{ get { return Derived( m_textEditGen, Window.Value ); } }
		public CXUIColor TextEditGenText		{ get { return Derived( m_textEditGenText, WindowText.Value ); } }
		public CXUIColor TileWinBorderActive	{ get { return Derived( m_tileWinBorderActive, Highlight.Value ); } }
		public CXUIColor TileWinBorderInactive	{ get { return Derived( m_tileWinBorderInactive, ControlDark.Value ); } }
		public CXUIColor ToolWindow				{ get { return Derived( m_toolWindow, Control.Value ); } }
		public CXUIColor ToolWindowText			{ get { return Derived( m_toolWindowText, ControlText.Value ); } }
		public CXUIColor XmlElementType			{ get { return Derived( m_xmlElementType, WinLittleControl ); } }
		public CXUIColor XmlElementTypeText		{ get { return Derived( m_xmlElementTypeText, WindowText.Value ); } }
		#endregion

		#region mixed colours
		public Color ControlLittleControlDark		{ get { return Mix( Control.Value, ControlDark.Value, STN_LITTLE ); } }
		public Color ControlLittleControlText		{ get { return Mix( Control.Value, ControlText.Value, STN_LITTLE ); } }
		public Color ControlLittleWin				{ get { return Mix( Control.Value, Window.Value, STN_LITTLE ); } }
		public Color ControlMinWin					{ get { return Mix( Control.Value, Window.Value, STN_MIN ); } }
		public Color ControlTextNormal				{ get { return ControlText.Value; } }
		public Color ControlTextTransparent			{ get { return Color.FromArgb( 128, ControlText.Value ); } }
		public Color DocEditDisabled				{ get { return Mix( DocEdit.Value, Control.Value, STN_DISABLED ); } }
		public Color HighlightMinWin				{ get { return Mix( Highlight.Value, Window.Value, STN_MIN ); } }
		public Color LinkTextHot					{ get { return Mix( LinkText.Value, Highlight.Value, STN_MIN ); } }
		public Color MenuModernTextDisabled			{ get { return Mix( MenuModernText.Value, MenuModern.Value, STN_DISABLED ); } }
		public Color SuppWinMinText					{ get { return Mix( SuppWindow.Value, SuppWindowText.Value, STN_MIN ); } }
		public Color SuppWinTextDisabled			{ get { return Mix( SuppWindowText.Value, SuppWindow.Value, STN_DISABLED ); } }
		public Color SuppWinTextNormal				{ get { return SuppWindowText.Value; } }
		public Color ToolWinMinText					{ get { return Mix( ToolWindow.Value, ToolWindowText.Value, STN_MIN ); } }
		public Color ToolWinTextDisabled			{ get { return Mix( ToolWindowText.Value, ToolWindow.Value, STN_DISABLED ); } }
		public Color WinLittleControl				{ get { return Mix( Window.Value, Control.Value, STN_LITTLE ); } }
		public Color WinMinControl					{ get { return Mix( Window.Value, Control.Value, STN_MIN ); } }
		public Color WinMinControlMinHighlight		{ get { return Mix( WinMinControl, Highlight.Value, STN_MIN ); } }
		public Color WinMinControlMinMinHighlight	{ get { return Mix( WinMinControl, Highlight.Value, STN_LITTLE ); } }
		public Color WinMinWinText					{ get { return Mix( Window.Value, WindowText.Value, STN_MIN ); } }
		public Color WinTextDisabled				{ get { return Mix( WindowText.Value, Window.Value, STN_DISABLED ); } }
		public Color WinTextDisabledMinHighlight	{ get { return Mix( WinTextDisabled, Highlight.Value, STN_MIN ); } }
		public Color WinTextHeavyDisabled			{ get { return Mix( WindowText.Value, Window.Value, STN_HEAVY_DISABLED ); } }
		public Color WinTextNormal					{ get { return WindowText.Value; } }
		#endregion

		#region colours for the screen or for printing
		// Printing uses black on white with a light grey for controls, whatever the theme.
		static readonly Color STN_PRINT_CONTROL = Color.FromArgb( 224, 224, 224 );

		public Color GetWindow( bool forPrint ) {
			return forPrint ? Color.White : Window.Value;
		}

		public Color GetWindowText( bool forPrint ) {
			return forPrint ? Color.Black : WindowText.Value;
		}

		public Color GetControl( bool forPrint ) {
			return forPrint ? STN_PRINT_CONTROL : Control.Value;
		}

		public Color GetControlTextNormal( bool forPrint ) {
			return forPrint ? Color.Black : ControlTextNormal;
		}

		public Color GetWinTextNormal( bool forPrint ) {
			return forPrint ? Color.Black : WinTextNormal;
		}

		public Color GetWinLittleControl( bool forPrint ) {
			return forPrint ? Mix( Color.White, STN_PRINT_CONTROL, STN_LITTLE ) : WinLittleControl;
		}

		public Color GetWinMinControl( bool forPrint ) {
			return forPrint ? Mix( Color.White, STN_PRINT_CONTROL, STN_MIN ) : WinMinControl;
		}
		#endregion
	}
}
