/*
 * Table model that lists named colors in a single column, backed by two lists built once from the
 * KnownColor enumeration: system colors, and web colors (every non-system name except
 * Transparent). NamedColorType picks which list RowCount, l_getValue, GetColor and GetIndexOf
 * read, while NameSorted chooses name order or hue order and resorts both lists at once. A third
 * list holds every collected color name in one alphabetical sequence, independent of the selected
 * type, and serves prefix lookup and stepping through names. Both setters call
 * fireTableStructureChanged so views rebuild after a switch.
 */
#region Using directives

using System;
using System.Collections;
using System.Drawing;
using Valrozo.CYREZA.Ctls.Table.Model;

#endregion

namespace Valrozo.CYREZA.Ctls.ColorEditor
{

    /// <summary>
    /// The model holds all system colors and all web colors and provides
    /// access to these colors.
    /// </summary>
    public class CXColorTblModel : CXGenTableModel
    {
        #region Class data

        /// <summary>
        /// Selects which of the two color lists the table exposes; the default after construction
        /// is Web.
        /// </summary>
        public enum ColorType
        {
            Web,
            System
        }

        private ArrayList m_webColorList;
        private ArrayList m_sysColorList;
        /// <summary>
        /// Names of both system and web colors in one list, sorted once at init and never re-sorted
        /// by NameSorted, so name searches span both kinds whatever type is shown.
        /// </summary>
        private ArrayList m_colorNameList;

        private ColorType m_currentColType;

        /// <summary>
        /// False means hue order (the default), true means order by Color.Name.
        /// </summary>
        private bool m_nameSort;

        #endregion

        #region Inner classes

        /// <summary>
        /// Orders the name list with string.CompareTo; both arguments must be strings.
        /// </summary>
        private class ColorNameStringComparer : IComparer
        {            
            public ColorNameStringComparer()
            {
            }

            public int Compare( object a, object b )
            {
                return ( (string)a ).CompareTo( (string)b );
            }
        }

        private class ColorNameComparer : IComparer
        {            
            public ColorNameComparer()
            {
            }

            public int Compare( object a, object b )
            {
                return ( (Color)a ).Name.CompareTo( ( (Color)b ).Name );
            }
        }

        /// <summary>
        /// Sorts by descending hue, breaking ties by a descending score of saturation times three
        /// plus brightness.
        /// </summary>
        private class ColorHueComparer : IComparer
        {            
            public ColorHueComparer()
            {
            }

            public int Compare( object a, object b )
            {                
                Color aCol = (Color)a;
                Color bCol = (Color)b;

                if( bCol.GetHue() == aCol.GetHue() )
                {                    
                    // Example on equal hue: a with saturation 0.5 and brightness 0.4 scores 1.9, b
                    // with 0.2 and 0.9 scores 1.5; 1.5.CompareTo(1.9) is negative, so a sorts
                    // before b.
                    return ( bCol.GetSaturation() * 3 + bCol.GetBrightness() ).CompareTo( 
                        aCol.GetSaturation() * 3 + aCol.GetBrightness() );
                }
                else
                {
                    return bCol.GetHue().CompareTo( aCol.GetHue() );
                }
            }
        }

        #endregion

        #region Construction

        public CXColorTblModel()
        {
            L_Init();
        }

        #endregion

        #region Disposing

        /// <summary>
        /// Empties both color lists when not yet disposed; the name list is left as it is.
        /// </summary>
        public override void L_Dispose()
        {
            if( !base.L_IsDisposed )
            {
                m_webColorList.Clear();
                m_sysColorList.Clear();            
            }
        }

        #endregion

        #region Init

        /// <summary>
        /// Builds all three lists; the properties and SortColors read them without null checks, so
        /// this must run before any other member.
        /// </summary>
        private void L_Init()
        {
            m_currentColType = ColorType.Web;
            m_nameSort = false;

            m_webColorList = new ArrayList();
            m_sysColorList = new ArrayList();            

            m_colorNameList = new ArrayList();

            // Each KnownColor name goes through Color.FromName, and IsSystemColor decides the
            // list; only Transparent is dropped, from both the web list and the name list.
            string[] knownColorNames = System.Enum.GetNames( typeof( KnownColor ) );

            foreach( string s in knownColorNames )
            {
                Color col = Color.FromName( s );                

                if( col.IsSystemColor )
                {
                    m_sysColorList.Add( col );
                    m_colorNameList.Add( col.Name );
                }                
                else 
                {
                    if( !s.Equals( "Transparent" ) )
                    {
                        m_webColorList.Add( col );
                        m_colorNameList.Add( col.Name );
                    }
                }
            }

            // The name list is sorted only here; later sort changes reorder only the color lists.
            m_colorNameList.Sort( new ColorNameStringComparer() );

            // Applies the default hue order to both color lists.
            SortColors();
        }

        #endregion

        #region Overrides

        public override int ColumnCount
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Row count follows the selected color type, so it changes when NamedColorType is
        /// switched.
        /// </summary>
        public override int RowCount
        {
            get
            {
                if( m_currentColType == ColorType.Web )
                {
                    return m_webColorList.Count;
                }
                else
                {
                    return m_sysColorList.Count;
                }
            }
        }

        public override bool isCellEditable( int rowIndex, int columnIndex )
        {
            return true;
        }

        public override bool isCellSelectable( int rowIndex, int columnIndex )
        {
            return true;
        }

        /// <summary>
        /// columnIndex is ignored because the model has one column; rows outside 0..RowCount-1
        /// yield Color.Empty rather than an exception.
        /// </summary>
        public override object l_getValue( int rowIndex, int columnIndex )
        {
            if( ( rowIndex >= 0 ) && ( rowIndex < this.RowCount ) )
            {
                if( m_currentColType == ColorType.Web )
                {                                        
                    return m_webColorList[ rowIndex ];
                }
                else
                {
                    return m_sysColorList[ rowIndex ];
                }
            }
            else
            {
                return Color.Empty;
            }            
        }

        #endregion

        #region Properties

        public bool NameSorted
        {
            get { return m_nameSort; }
            set
            {
                if( m_nameSort != value )
                {
                    m_nameSort = value;
                    // Both lists are resorted even though only one is visible, so a later
                    // NamedColorType switch needs no sort.
                    SortColors();
                    // The structure change fires after sorting, so listeners read the new order.
                    fireTableStructureChanged();
                }
            }
        }

        public ColorType NamedColorType
        {
            get { return m_currentColType; }
            set
            {
                if( m_currentColType != value )
                {
                    m_currentColType = value;
                    // No resort is needed here because SortColors has already put both lists in
                    // the current order.
                    fireTableStructureChanged();
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns Color.Empty for an index outside the visible list, as l_getValue does.
        /// </summary>
        public Color GetColor( int aRowIndex )
        {
            object val = this.l_getValue( aRowIndex, 0 );

            if( ( val != null ) && ( val is Color ) )
                return (Color)val;
            else
                return Color.Empty;
        }

        /// <summary>
        /// Searches only the list of the current type with ArrayList.IndexOf, which uses
        /// Color.Equals; it returns -1 when the color is not in that list, for example a system
        /// color while Web is selected.
        /// </summary>
        public int GetIndexOf( Color aColor )
        {            
            if( m_currentColType == ColorType.Web )
            {
                return m_webColorList.IndexOf( aColor );
            }
            else
            {
                return m_sysColorList.IndexOf( aColor );
            }
        }

        /// <summary>
        /// Case-insensitive prefix search over the sorted name list, returning the first name in
        /// that order or null when none matches; aNamePart must not be null, and an empty prefix
        /// matches the first name.
        /// </summary>
        public string GetColorName( string aNamePart )
        {
            string tName = null;

            string cmpName = aNamePart.ToLower();

            foreach( string name in m_colorNameList )
            {
                if( name.ToLower().StartsWith( cmpName ) )
                {
                    tName = name;
                    break;
                }
            }

            return tName;           
        }

        public string GetNextColorName( string aStartName, bool forwardDir )
        {
            string newN = null;

            // An unknown start name begins at the first name (forward) or the last name (backward)
            // instead of stepping; a name found at the last index and stepped forward becomes
            // Count, fails the range check below and gives null.
            int index = m_colorNameList.IndexOf( aStartName );

            if( index < 0 )
            {
                // Setup the start point according to the search direction.
                if( forwardDir ) 
                    index = 0; 
                else
                    index = m_colorNameList.Count - 1;
            }
            else
            {
                // Change the color index according to the 
                // search direction.
                if( forwardDir ) 
                    index++;
                else
                    index--;
            }

            // Null results both from stepping past either end and from an empty name list.
            if( ( index >= 0 ) & ( index < m_colorNameList.Count ) )
                newN = (string)m_colorNameList[ index ];

            return newN;          
        }
        
        /// <summary>
        /// Sorts the web and system lists with the same comparer, chosen by m_nameSort.
        /// </summary>
        private void SortColors()
        {
            if( m_nameSort )
            {
                ColorNameComparer nameComparer = new ColorNameComparer();
            
                m_webColorList.Sort( nameComparer );
                m_sysColorList.Sort( nameComparer );
            }
            else
            {
                ColorHueComparer hueComparer = new ColorHueComparer();

                m_webColorList.Sort( hueComparer );
                m_sysColorList.Sort( hueComparer );
            }
        }

        #endregion
    }
}
