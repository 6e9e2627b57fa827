using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

using Valrozo.CYREZA.Ctls.ToolStrip;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA
{
	/// <summary>
	/// Application wide design settings: dialog metrics, the typed standard images ("#it#" in an
	/// image name stands for the icon type, e.g. "XP16"), the mnemonic and focus marker modes,
	/// the fast selection mode of tables and the screen working area. The settings the user
	/// changes are saved with the state of the main window (Inst).
	/// </summary>
	public class CXSystemDesign : ICXStatePersistComp
	{
		#region dialog metrics
		public const int STN_DLG_BTN_WIDTH = 75;
		public const int STN_DLG_BTN_HEIGHT = 23;
		public const int STN_DLG_BTN_SPACING = 6;
		public const int STN_DLG_MARGIN = 12;

		public const int CYREZA_DLG_BTN_WIDTH = STN_DLG_BTN_WIDTH;
		public const int CYREZA_DLG_BTN_HEIGHT = STN_DLG_BTN_HEIGHT;
		public const int CYREZA_DLG_BTN_SPACING = STN_DLG_BTN_SPACING;
		public const int CYREZA_DLG_MARGIN = STN_DLG_MARGIN;

		public static Size StdDialogButtonSize {
			get { return new Size( STN_DLG_BTN_WIDTH, STN_DLG_BTN_HEIGHT ); }
		}
		#endregion

		const string STN_ICONTYPE_PLACEHOLDER = "#it#";
		const string STN_PROP_FASTSEL = "TblFastSel";
		const string STN_PROP_CUSTCOLORS = "CustColors";

		static CXSystemDesign sm_inst;
		static bool sm_drawFocusMarker = true;
		static bool sm_mnemonicMode = false;
		static bool sm_tblModeFastSelection = false;
		static int[] sm_customColorDialogColors = new int[0];
		static Rectangle sm_workingArea = Rectangle.Empty;

		public event EventHandler TblModeFastSelectionChangedEvent;

		private CXSystemDesign() {
		}

		public static CXSystemDesign Inst {
			get {
				if( sm_inst == null ) {
					sm_inst = new CXSystemDesign();
				}
				return sm_inst;
			}
		}

		#region modes
		/// <summary>
		/// Whether controls draw a focus rectangle; forms switch it off while the mouse is used.
		/// </summary>
		public static bool DrawFocusMarker {
			get { return sm_drawFocusMarker; }
			set { sm_drawFocusMarker = value; }
		}

		/// <summary>
		/// True while the mnemonics (underlined access keys) are shown, i.e. while Alt is down.
		/// </summary>
		public static bool MnemonicMode {
			get { return sm_mnemonicMode; }
		}

		public static void SetMnemonicMode( Control aControl, bool aMode ) {
			if( sm_mnemonicMode != aMode ) {
				sm_mnemonicMode = aMode;
				if( aControl != null ) {
					aControl.Invalidate( true );
				}
			}
		}

		public static void SetMnemonicStringFormat( StringFormat aStringFormat ) {
			aStringFormat.HotkeyPrefix = sm_mnemonicMode ? HotkeyPrefix.Show : HotkeyPrefix.Hide;
		}

		/// <summary>
		/// Fast selection mode of the tables; a change is announced by TblModeFastSelectionChangedEvent.
		/// </summary>
		public static bool TblModeFastSelection {
			get { return sm_tblModeFastSelection; }
			set {
				if( sm_tblModeFastSelection != value ) {
					sm_tblModeFastSelection = value;
					if( Inst.TblModeFastSelectionChangedEvent != null ) {
						Inst.TblModeFastSelectionChangedEvent( Inst, EventArgs.Empty );
					}
				}
			}
		}

		public static bool VisualStylesEnabled {
			get { return Application.RenderWithVisualStyles; }
		}

		public static bool ShowSubFormShadows {
			get { return true; }
		}

		/// <summary>
		/// The custom colours of the colour dialogs, kept over all dialogs of the session.
		/// </summary>
		public static int[] CustomColorDialogColors {
			get { return sm_customColorDialogColors; }
			set { sm_customColorDialogColors = value ?? new int[0]; }
		}
		#endregion

		#region screen
		/// <summary>
		/// Working area of the screen that shows the main window.
		/// </summary>
		public static Rectangle WorkingArea {
			get {
				if( sm_workingArea.IsEmpty ) {
					sm_workingArea = Screen.PrimaryScreen.WorkingArea;
				}
				return sm_workingArea;
			}
		}

		public static void ResetWorkingArea( System.Windows.Forms.Form aMainWindow ) {
			sm_workingArea = Screen.FromControl( aMainWindow ).WorkingArea;
		}

		/// <summary>
		/// Attaches the main window: the working area follows the screen it is shown on.
		/// </summary>
		public static void AddTo( System.Windows.Forms.Form aMainWindow ) {
			if( aMainWindow != null ) {
				ResetWorkingArea( aMainWindow );
			}
		}
		#endregion

		#region images
		/// <summary>
		/// The icon type of the standard (16 pixel) images of the main icon style.
		/// </summary>
		private static string StandardIconType {
			get { return IconFamily + "16"; }
		}

		private static string IconFamily {
			get {
				return CXUITheme.ToolStrips.GetToolStripIconStyle( CXToolStripWinType.Main ) == CXIconStyle.Classic16
					? "Classic" : "XP";
			}
		}

		public static string GetTypedStandardImageName( string anImageName ) {
			if( anImageName == null ) return null;
			return anImageName.Replace( STN_ICONTYPE_PLACEHOLDER, StandardIconType );
		}

		public static Image GetStandardSizeImage( string anImageName ) {
			return CXResMan.RM.GetCachedImage( GetTypedStandardImageName( anImageName ) );
		}

		/// <summary>
		/// Like GetStandardSizeImage, but an image file that could not be read is tried again.
		/// </summary>
		public static Image GetStandardSizeImageNoNullEntries( string anImageName ) {
			return CXResMan.RM.GetCachedImage( GetTypedStandardImageName( anImageName ), false );
		}

		/// <summary>
		/// The small (9 pixel) images of the navigation bars.
		/// </summary>
		public static Image GetBarToolStripImage( string anImageName ) {
			if( anImageName == null ) return null;
			return CXResMan.RM.GetCachedImage( anImageName.Replace( STN_ICONTYPE_PLACEHOLDER, IconFamily + "9" ) );
		}

		/// <summary>
		/// Toolbars show the icon style of their window type, menus the standard size.
		/// </summary>
		public static Image GetToolStripImage( string anImageName, CXTSType aTSType, CXToolStripWinType aTSWinType ) {
			if( anImageName == null ) return null;
			string iconType = StandardIconType;
			if( aTSType == CXTSType.Toolbar ) {
				CXIconStyle style = CXUITheme.ToolStrips.GetToolStripIconStyle( aTSWinType );
				if( style != CXIconStyle.None ) {
					iconType = style.ToString();
				}
			}
			return CXResMan.RM.GetCachedImage( anImageName.Replace( STN_ICONTYPE_PLACEHOLDER, iconType ) );
		}
		#endregion

		#region ICXStatePersistComp
		public void saveState( ArrayList al, ICXPropStorage appPref ) {
			ArrayList lKeyList = new ArrayList( al );
			lKeyList.Add( "SysDesign" );
			appPref.setPropertyValue( lKeyList, STN_PROP_FASTSEL, sm_tblModeFastSelection );
			appPref.setPropertyValue( lKeyList, STN_PROP_CUSTCOLORS, CXColorUtil.StoreColorsToString( sm_customColorDialogColors ) );
		}

		public void restoreState( ArrayList al, ICXPropStorage appPref ) {
			ArrayList lKeyList = new ArrayList( al );
			lKeyList.Add( "SysDesign" );
			TblModeFastSelection = appPref.getPropertyValue( lKeyList, STN_PROP_FASTSEL, false );
			string custColors = appPref.getPropertyValue( lKeyList, STN_PROP_CUSTCOLORS, "" );
			if( !string.IsNullOrEmpty( custColors ) ) {
				sm_customColorDialogColors = CXColorUtil.StoreColorsToInt( custColors.Split( ';' ) );
			}
		}
		#endregion
	}
}
