/*
 * Provides a float height cache in which -1 means "no cached value", and a header/footer base
 * built on it. The base adds a line flag, an owned string format and a spacing helper.
 */
using System.Drawing;
using System.Drawing.Printing;

using Valrozo.CYREZA;

namespace Valrozo.Print
{
    /// <summary>
    /// a simple (reusable) class to store a cached height
    /// </summary>
    public class CachedHeight
    {
       private float m_reqHeightCache;

       public
       CachedHeight()
       {
           ResetCachedHeight();
       }

       protected float
       CHeight
       { 
          get
          {
              return m_reqHeightCache;
          }
          set
          {
              m_reqHeightCache = value;
          }
       }

       internal void
       ResetCachedHeight()
       {
           // -1 is the empty marker, set both at construction and on each reset.
           m_reqHeightCache = -1;
       }
    }

    /// <summary>
    /// A simple reusable base for hd and footer
    /// </summary>
    public class CyrezaHeaderFooterBase : CachedHeight
    {
        private bool m_withLine;
        private System.Drawing.StringFormat m_strFmt;

        public CyrezaHeaderFooterBase (bool withLine)
        {
            m_withLine = withLine;
            // A copy of the generic default format. This object owns it, and L_Dispose releases
            // it.
            m_strFmt = new System.Drawing.StringFormat (System.Drawing.StringFormat.GenericDefault);
        }

        public virtual void L_Dispose()
        {
            m_strFmt.Dispose();
        }

        protected bool WithLine { get { return m_withLine; } }
        protected System.Drawing.StringFormat CyrezaStringFormat { get { return m_strFmt; } }

        protected float GetSpacing (float aFontHeight)
        {
           // Half the font height; for example, a height of 12 gives a spacing of 6.
           return aFontHeight * 0.5f;
        }
    }
}
