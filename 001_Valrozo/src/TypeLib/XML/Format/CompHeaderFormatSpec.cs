/*
 * Format spec for a component's title or detail header. It resolves font name, size, style and
 * colors through fallbacks: the component's display format spec first, then the same header kind
 * on the parent component, recursing up to the root. The header kind is fixed in the constructor,
 * so a title spec only inherits from parent title specs, and a detail spec only from parent detail
 * specs. At the root, the font getters fall back to the base class, while the color getters return
 * Color.Empty. ApplyToSubElements makes this spec's own colors apply whatever the base ApplyFormat
 * check decides.
 */
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Drawing;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Utils;
using Valrozo.TypeLib.XML.TypeEditor;
using Valrozo.TypeLib.XML;
using Valrozo.CYREZA.XML;
using Valrozo.Model;

namespace Valrozo.TypeLib.XML.Format
{
	public class CompHeaderFormatSpec: CompFormatSpec
	{
        public enum HeaderType      :   int
        {
            Title,
            Detail,
        }

        private     CompHeaderFormat.HeaderType     m_hdrType;
        /// <summary>
        /// False by default, set in L_Init.
        /// </summary>
        private     bool                m_applyToSubElements;

		public CompHeaderFormatSpec( CompFormatSpecSet aUIFormatSpecs, CompHeaderFormat.HeaderType aHdrType) : base( aUIFormatSpecs)
		{
			m_hdrType = aHdrType;
			L_Init();
		}

		public override void L_Dispose()
		{
			base.L_Dispose();
		}

		private void L_Init()
		{
			m_applyToSubElements = false;
		}

        public bool         ApplyToSubElements
        {
            get
            {
                return m_applyToSubElements;
            }
            set
            {
                m_applyToSubElements = value;
            }
        }

        protected override string    GetInheritedFontName( Valrozo.Model.Component anOriComp, Valrozo.Model.Component aComp)
        {
            string      fontName = null;
            if( UIFormatSpecs.DisplayFormatSpec.HasFontName)
            {
                fontName = UIFormatSpecs.DisplayFormatSpec.FontName;
            }
            // An empty name counts as unset, the same as a missing one.
            if( string.IsNullOrEmpty( fontName))
            {
                Valrozo.Model.Component   parentComp = aComp.Parent;
                if( parentComp != null)
                {
                    // Recursion goes up the parent chain until a name is found or the root falls
                    // back to the base class.
                    fontName = GetHeaderFormatSpec(  parentComp).GetFontName( anOriComp, parentComp);
                }
                else
                {
                    fontName = base.GetInheritedFontName( anOriComp, aComp);
                }
            }
            return fontName;
        }

        protected override float    GetInheritedFontSize( Valrozo.Model.Component anOriComp, Valrozo.Model.Component aComp)
        {
            // -1 marks "no size yet". Any result of zero or below, e.g. a display spec size of 0,
            // sends the lookup to the parent.
            float      fontSize = -1;
            if( UIFormatSpecs.DisplayFormatSpec.HasFontSize)
            {
                fontSize = UIFormatSpecs.DisplayFormatSpec.GetFontSize(  anOriComp, aComp);
            }
            if( fontSize <= 0)
            {
                Valrozo.Model.Component     parentComp = aComp.Parent;
                if( parentComp != null)
                {
                    fontSize = GetHeaderFormatSpec( parentComp).GetFontSize( anOriComp, parentComp);
                }
                else
                {
                    fontSize = base.GetInheritedFontSize( anOriComp, aComp);
                }
            }
            return fontSize;
        }

        /// <summary>
        /// calculates the font size of the data file
        /// told to used font size
        /// </summary>
        internal override float       GetBaseAbsFontSize( DataFile aDataComp)
        {
            CompDisplayFormatSpec displayFormatSpec = aDataComp.UIFormatSpecs.DisplayFormatSpec;
            // The base size comes from the data file's own display spec. It is then combined with
            // the data file's header spec of this kind, not with this instance.
            float      tmpFontSize = displayFormatSpec.GetBaseAbsFontSize(aDataComp);

            CompHeaderFormatSpec     hdrFormatSpec = GetHeaderFormatSpec(aDataComp);
            return CalcFontSize(  hdrFormatSpec, tmpFontSize);

        }

        protected override FontStyle    GetInheritedFontStyle( Valrozo.Model.Component anOriComp, Valrozo.Model.Component aComp)
        {
            FontStyle    fontStyle = FontStyle.Regular;
            // Style relies only on HasFontStyle. An explicit Regular in the display spec is kept
            // and does not go on to the parent.
            if( UIFormatSpecs.DisplayFormatSpec.HasFontStyle)
            {
                fontStyle = UIFormatSpecs.DisplayFormatSpec.FontStyle;
            }
            else
            {
                Valrozo.Model.Component   parentComp = aComp.Parent;
                if( parentComp != null)
                {
                    return  GetHeaderFormatSpec( parentComp).GetFontStyle(  anOriComp, parentComp);
                }
                return base.GetInheritedFontStyle(  anOriComp, aComp);
            }
            return fontStyle;
        }

        internal Color    GetBackColor( Valrozo.Model.Component anOriComp, Valrozo.Model.Component aComp)
        {
            // Color.Empty marks "unset" at every step. If nothing along the chain sets a color,
            // Color.Empty is returned.
            Color   backColor = Color.Empty;
            // This spec's own color is used only when ApplyFormat accepts this pair of components.
            if(     HasBackColor && ApplyFormat( anOriComp, aComp))
            {
                backColor = BackColor;
            }
            if(     backColor == Color.Empty)
            {
                if(     UIFormatSpecs.DisplayFormatSpec.HasBackColor)
                {
                    backColor = UIFormatSpecs.DisplayFormatSpec.BackColor;
                }
            }
            if( backColor == Color.Empty)
            {
                Valrozo.Model.Component   parentComp = aComp.Parent;
                if( parentComp != null)
                {
                    backColor = GetHeaderFormatSpec( parentComp).GetBackColor( anOriComp, parentComp);
                }
            }
            return backColor;
        }

        internal Color    GetForeColor( Valrozo.Model.Component anOriComp, Valrozo.Model.Component aComp)
        {
            Color   foreColor = Color.Empty;
            if(     HasForeColor && ApplyFormat( anOriComp, aComp))
            {
                foreColor = ForeColor;
            }
            if(     foreColor == Color.Empty)
            {
                if(     UIFormatSpecs.DisplayFormatSpec.HasForeColor)
                {
                    foreColor = UIFormatSpecs.DisplayFormatSpec.ForeColor;
                }
            }

            if( foreColor == Color.Empty)
            {
                Valrozo.Model.Component   parentComp = aComp.Parent;
                if( parentComp != null)
                {
                    foreColor = GetHeaderFormatSpec( parentComp).GetForeColor( anOriComp, parentComp);
                }
            }
            return foreColor;
        }

        protected override bool ApplyFormat( Valrozo.Model.Component anOriComp, Valrozo.Model.Component aCheckComp)
        {
            // With ApplyToSubElements true the format always applies; otherwise the base class
            // decides.
            return m_applyToSubElements || base.ApplyFormat(  anOriComp, aCheckComp);
        }

        private CompHeaderFormatSpec        GetHeaderFormatSpec( Valrozo.Model.Component aComp)
        {
            // Title picks the title spec; any other value picks the detail spec.
            if( m_hdrType == CompHeaderFormat.HeaderType.Title)
            {
                return aComp.UIFormatSpecs.TitleFormatSpec;
            }
            else
            {
                return aComp.UIFormatSpecs.DetailFormatSpec;
            }
        }
	}
}
