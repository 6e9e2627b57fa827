/*
 * Resolves a component's display font and colours lazily and caches them in the format's own
 * properties. The font comes from the component's display format spec if that spec sets any font
 * name, size or style; otherwise it comes from the parent component's display format, recursively.
 * Colours come from the inherited spec colour or, failing that, from the theme's window colours,
 * with a separate print variant kept in the two private fields.
 */
using System.Drawing;
using Valrozo.Model;
using Valrozo.CYREZA.Theme;

namespace Valrozo.TypeLib.XML.Format {
	////////
	// Class CompDisplayFormat
	//
	public class CompDisplayFormat: CompFormat {
		private Color m_printBackColor;
		private Color m_printForeColor;


		////////
		// Constructor
		//
		public CompDisplayFormat( CompFormatSet aUIFormats): base( aUIFormats) {
			L_Init();
		}//Constructor
		
		
		////
		// L_Dispose
		//
		public override void L_Dispose() {
			base.L_Dispose();
		}//L_Dispose
		
		
		////
		// L_Init
		//
		private void L_Init() {
			m_printBackColor=Color.Empty;
			m_printForeColor=Color.Empty;
		}//L_Init
		
		
		////
		// L_Reset
		//
		internal override void L_Reset() {
			base.L_Reset();
			// Clears the print colours too, so they are resolved again along with the base values.
			L_Init();
		}//L_Reset
		
		
		////
		// GetFont
		//
		public Font GetFont( Component aComp) {
			// A null font means unresolved; a root component with no font settings leaves it null,
			// so the lookup repeats on every call.
			if (FormatFont==null) {
				CompDisplayFormatSpec dispSpec=aComp.UIFormatSpecs.DisplayFormatSpec;
				if (dispSpec.HasFontName || dispSpec.HasFontSize || dispSpec.HasFontStyle) {
					Font newFont=dispSpec.GetNewFont( aComp);
					SetFont( newFont, true);
				}
				else {
					Component parentComp=aComp.Parent;
					if (parentComp!=null) {
						SetFont( parentComp.UIFormats.DisplayFormat.GetFont( parentComp), false);
					}
				}
			}
			return FormatFont;
		}//GetFont
		
		
		////
		// GetBackColor
		//
		public Color GetBackColor( Component aComp, bool forPrint) {
			// Color.Empty marks an unresolved colour; an inherited colour is used for print as
			// well, while the theme fallback has distinct screen and print values.
			if (BackColor==Color.Empty) {
				CompDisplayFormatSpec dispSpec=aComp.UIFormatSpecs.DisplayFormatSpec;
				BackColor=dispSpec.GetInheritedBackColor( aComp);
				if (BackColor==Color.Empty) {
					BackColor=CXUITheme.Colors.GetWindow( false);
					m_printBackColor=CXUITheme.Colors.GetWindow( true);
				}
				else {
					m_printBackColor=BackColor;
				}
			}
			if (forPrint) return m_printBackColor;
			else return BackColor;
		}//GetBackColor
		
		
		////
		// GetForeColor
		//
		public Color GetForeColor( Component aComp, bool forPrint) {
			if (ForeColor==Color.Empty) {
				CompDisplayFormatSpec dispSpec=aComp.UIFormatSpecs.DisplayFormatSpec;
				ForeColor=dispSpec.GetInheritedForeColor( aComp);
				if (ForeColor==Color.Empty) {
					ForeColor=CXUITheme.Colors.GetWindowText( false);
					m_printForeColor=CXUITheme.Colors.GetWindowText( true);
				}
				else {
					m_printForeColor=ForeColor;
				}
			}
			if (forPrint) return m_printForeColor;
			else return ForeColor;
		}//GetForeColor
	
	}//CompDisplayFormat
}
