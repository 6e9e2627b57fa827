/*
 * Holds a theme's font settings: an optional custom app font, a flag that applies it to
 * toolstrips, and the style for marked nodes. LoadFrom reads these from named storage properties.
 * SaveTo writes the app font only when one is set, and writes the other settings only when they
 * differ from the standards. A bold menu font is built lazily and cached; it is dropped whenever
 * the app font, the toolstrip flag or the whole object changes, so the next read rebuilds it. The
 * static GetFont helpers fall back to an available style and, when a family cannot be created, to
 * the current app font's family.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Theme {
    public class CXFonts {
        /// <summary>
        /// These standard values are the initial field values. SaveTo compares against them so that
        /// defaults are left out of storage.
        /// </summary>
        private const FontStyle STN_MARKEDFONTSTYLE = FontStyle.Bold;
        private const bool STN_USEAPPFONTFORTS = false;

        private CXUITheme               m_theme = null;

        /// <summary>
        /// Null means no custom app font, and StandardAppFont then yields the system default font.
        /// A Font held here is disposed by L_Dispose and CopyFrom.
        /// </summary>
        private Font                    m_stnAppFont = null;
        private Boolean                 m_useAppFontForToolstrips = STN_USEAPPFONTFORTS;
        private FontStyle               m_markedNodeFontStyle = STN_MARKEDFONTSTYLE;

        /// <summary>
        /// Cache for AppMenuFontBold. Every change that affects AppMenuFont must clear it through
        /// DisposeAppMenuFontBold.
        /// </summary>
        private Font                    m_appMenuFontBold;


        public CXFonts( CXUITheme aTheme ) {
            m_theme = aTheme;
        }

        /// <summary>
        /// Clearing m_theme first makes any later call do nothing.
        /// </summary>
        internal void L_Dispose() {
            if ( m_theme != null ) {
                m_theme = null;

                if ( m_stnAppFont != null ) {
                    m_stnAppFont.Dispose();
                    m_stnAppFont = null;
                }
                DisposeAppMenuFontBold();
            }
        }

        /// <summary>
        /// Restores every setting to its standard and drops the bold cache, which is rebuilt on the
        /// next read.
        /// </summary>
        internal void ResetToStandards() {
            m_stnAppFont = null;
            m_useAppFontForToolstrips = false;
            m_markedNodeFontStyle = STN_MARKEDFONTSTYLE;

            DisposeAppMenuFontBold();
        }

        private void DisposeAppMenuFontBold() {
            if ( m_appMenuFontBold != null ) {
                m_appMenuFontBold.Dispose();
                m_appMenuFontBold = null;
            }
        }
        
        /// <summary>
        /// Unknown keys are ignored. The font is built after the loop, so the order of the
        /// properties does not matter. Size and style take effect only when a non-empty name is
        /// present. Settings that are absent keep their current values.
        /// </summary>
        internal void LoadFrom( CXThemeStorageItem aStrgItem ) {
            if ( aStrgItem == null ) return;

            string aFontName     = null;
            // The size defaults to 9 when no size property exists. A stored size is clamped to the
            // range 6 to 16: 20 gives Min(20,16)=16, and 4 gives Max(4,6)=6.
            float  aFontSize     = 9;
            FontStyle aFontStyle = FontStyle.Regular;

            foreach ( KeyValuePair<String,String> aProp in aStrgItem.Properties ) {
                switch ( aProp.Key ) {
                case "appfnt_name":
                    aFontName = aProp.Value;
                    break;
                
                case "appfnt_size":
                    aFontSize = CXThemeStorageItem.ConvertToFloat( aProp.Value );
                    // 
                    // font-size MIN 6 MAX 16
                    // 
                    aFontSize = Math.Min( aFontSize, 16 );
                    aFontSize = Math.Max( aFontSize, 6 );
                    break;

                case "appfnt_style":
                    // Regular is the fallback value passed for the style.
                    aFontStyle = CXStringUtil.StringToEnum<FontStyle>( aProp.Value, FontStyle.Regular );
                    break;

                case "appfnt_forts":
                    m_useAppFontForToolstrips = CXThemeStorageItem.ConvertToBool( aProp.Value );
                    break;

                case "markfnt_style":
                    m_markedNodeFontStyle = CXStringUtil.StringToEnum<FontStyle>( aProp.Value, FontStyle.Bold );
                    break;

                default:
                    break;
                }
            }

            if ( !String.IsNullOrEmpty( aFontName ) ) {
                // GetFont may swap the requested style for an available one, and the family for
                // the app font's family when the name cannot be resolved.
                m_stnAppFont = GetFont( aFontName, aFontSize, aFontStyle );
            }
        }

        /// <summary>
        /// The app font is saved only when a custom one is set, with its size in points. The flag
        /// and the marked-node style are saved only when they differ from the constants, so
        /// LoadFrom falls back to the field defaults for anything left out.
        /// </summary>
        internal void SaveTo( CXThemeStorageItem aStrgItem ) {
            string aValStr = null;
            if ( CoreStandardAppFont != null ) {
                aStrgItem.AddProperty( "appfnt_name", m_stnAppFont.Name );

                aValStr = CXThemeStorageItem.ConverFloat( m_stnAppFont.SizeInPoints );
                aStrgItem.AddProperty( "appfnt_size", aValStr );

                aStrgItem.AddProperty( "appfnt_style", m_stnAppFont.Style.ToString() );
            }
            if ( m_useAppFontForToolstrips != UseAppFontForToolstripsStn ) {
                aStrgItem.AddProperty( "appfnt_forts", CXThemeStorageItem.ConvertBool( m_useAppFontForToolstrips ) );
            }
            if ( m_markedNodeFontStyle != MarkedNodeFontStyleStn ) {
                aStrgItem.AddProperty( "markfnt_style", m_markedNodeFontStyle.ToString() );
            }
        }


        public Font StandardAppFont {
            get {
                if ( m_stnAppFont == null )
                    return StandardSysFont;
                else
                    return m_stnAppFont;
            }
            set {
                // The comparison is with the effective font, which is the system font when none is
                // set. Assigning an equal font does nothing. Otherwise the bold cache is dropped
                // and the theme is notified.
                if ( ! StandardAppFont.Equals( value ) ) {
                    m_stnAppFont = value;
                    DisposeAppMenuFontBold();
                    m_theme.OnStandardAppFontChanged();
                }
            }
        }
        /// <summary>
        /// Returns the raw custom font, or null when none is set. SaveTo uses this to tell whether
        /// a custom font exists.
        /// </summary>
        internal Font CoreStandardAppFont {
            get { return m_stnAppFont; }
        }

        internal Font StandardSysFont {
            get { return SystemFonts.DefaultFont; }
        }

        /// <summary>
        /// Dialogs and message boxes follow the effective app font.
        /// </summary>
        internal Font StandardDialogFont {
            get { return StandardAppFont; }
        }

        internal Font StandardMsgBoxFont {
            get { return StandardAppFont; }
        }

        internal Boolean UseAppFontForToolstripsStn {
            get { return STN_USEAPPFONTFORTS; }
        }
        public Boolean UseAppFontForToolstrips {
            get { return m_useAppFontForToolstrips; }
            set {
                if ( m_useAppFontForToolstrips != value ) {
                    m_useAppFontForToolstrips = value;
                    DisposeAppMenuFontBold();
                    m_theme.OnStandardAppFontChanged();
                }
            }
        }

        internal FontStyle MarkedNodeFontStyleStn {
            get { return STN_MARKEDFONTSTYLE; }
        }
        public FontStyle MarkedNodeFontStyle {
            get { return m_markedNodeFontStyle; }
            // Unlike the other setters, this one neither notifies the theme nor clears the cache.
            set {
                if ( m_markedNodeFontStyle != value ) {
                    m_markedNodeFontStyle = value;
                }
            }
        }



        /// <summary>
        /// The app font is used for menus only when the toolstrip flag is set; otherwise the system
        /// menu font is used.
        /// </summary>
        public Font AppMenuFont {
            get { 
                if ( m_useAppFontForToolstrips ) {
                    return StandardAppFont;
                }
                else {
                    return SystemFonts.MenuFont;
                }
            }
        }
        public Font AppMenuFontBold {
            get {
                if ( m_appMenuFontBold == null ) {
                    // GetAvailableStyle may replace Bold with another style if the menu font's
                    // family lacks Bold.
                    m_appMenuFontBold = GetFont( AppMenuFont, FontStyle.Bold );
                }
                return m_appMenuFontBold;
            }
        }


        public static Font GetFont( string aFontFamilyName, float aSize ) {
            return GetFont( aFontFamilyName, aSize, FontStyle.Regular );
        }
        /// <summary>
        /// The family is resolved first, with its fallback, and then the style is adjusted to one
        /// that family supports.
        /// </summary>
        public static Font GetFont( string aFontFamilyName, float aSize, FontStyle aFontStyle ) {
            FontFamily     aFontFamily = GetFontFamily( aFontFamilyName );
            FontStyle      aAvaStyle   = GetAvailableStyle( aFontFamily, aFontStyle );
            return new Font( aFontFamily, aSize, aAvaStyle );

        }
        public static Font GetFont( Font aFont, FontStyle aFontStyle ) {
            FontStyle      aAvaStyle   = GetAvailableStyle( aFont.FontFamily, aFontStyle );
            return new Font( aFont, aAvaStyle );
        }

        /// <summary>
        /// Fallback order is the requested style, then Regular, then Italic, and finally Bold
        /// without any availability check. Example: a family with no Bold but with Regular returns
        /// Regular for a Bold request.
        /// </summary>
        private static FontStyle GetAvailableStyle( FontFamily aFontFamily, FontStyle aFontStyle ) {
            if ( aFontFamily.IsStyleAvailable( aFontStyle ) ) return aFontStyle;
            if ( aFontFamily.IsStyleAvailable( FontStyle.Regular ) ) return FontStyle.Regular;
            if ( aFontFamily.IsStyleAvailable( FontStyle.Italic ) ) return FontStyle.Italic;
            return FontStyle.Bold;
        }

        /**
         * Systemfont_FamilyName nehmen ist kritisch, denn es kann passieren das die FontFamilie
         * bei Neustart nicht mehr im System installiert ist (andere Sprache wegen Region Setting etc..).
         * -> in solchen dann deshalb Application-Standard-Font fuer das FamilyObject verwenden.
         */
        private static FontFamily GetFontFamily( string aFontFamilyName ) {
            FontFamily       aFontFamily = null;
            try {
                aFontFamily = new FontFamily( aFontFamilyName );
            }
            catch ( Exception Ex ) {
                // An exception from the FontFamily constructor is swallowed, and the fallback
                // family is used instead.
                CXWAUtil.L_Ignore( Ex );
                // This reads the static CXUITheme.Fonts, not this instance. When that object has
                // no custom font, the result is the system default font's family.
                aFontFamily = CXUITheme.Fonts.StandardAppFont.FontFamily;
            }
            return aFontFamily;
        }


        /**
         * copy methods
         */
        public void CopyFrom( CXFonts aSourceCXFonts ) {
            // dispose first ... 
            if ( m_stnAppFont != null ) {
                // The field is cleared before the font is disposed, so it never refers to a
                // disposed font.
                Font aLocFont = m_stnAppFont;
                m_stnAppFont = null;
                aLocFont.Dispose();
            }

            // set ...
            if ( aSourceCXFonts.m_stnAppFont != null ) {
                // A new Font is built instead of sharing the source's instance, so each CXFonts
                // disposes only its own font.
                m_stnAppFont = GetFont( aSourceCXFonts.m_stnAppFont, aSourceCXFonts.m_stnAppFont.Style );
            }

            // copy scalars ...
            m_useAppFontForToolstrips = aSourceCXFonts.m_useAppFontForToolstrips;
            // The bold cache is cleared last, after both the app font and the flag it depends on
            // have been replaced.
            m_markedNodeFontStyle = aSourceCXFonts.m_markedNodeFontStyle;

            // dispose deps ...
            DisposeAppMenuFontBold();
        }
    }
}
