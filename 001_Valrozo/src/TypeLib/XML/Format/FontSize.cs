using System;
using System.Globalization;
using System.Windows.Forms;

using Valrozo.Exc;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.Menu;
using Valrozo.CYREZA.Help;

using Valrozo.TypeLib.XML.Format;
using Valrozo.TypeLib.XML.Renderer;

namespace Valrozo.TypeLib.XML.Format {
  /**
    * <p>Represents a font size value. Allows relative and absolute specification. </p>
    * <p>To create an object use static method {@link #Parse(String)}.</p>
    */
  public class FontSize {
    /**
      * FontSizeType ::= Abs | Perc
      * Abs          ::= Decimal
      * Perc         ::= (DecimalPerc "%")
      * Abs >= 1.0 && <= 100.0
      * DecimalPerc is limited to 50 .. 500
      */
    public enum FontSizeType {
      Abs,
      Perc
    }
    
    #region Attribute section ----------------------------------
    
    private FontSizeType m_sizeType;
    private float m_size;
    #endregion

    public FontSize() {
    }

    #region Operational Section ---------------------------------

    /**
      * <p>Creates a new instance of this class with the decoded value stored in aValue.</p>
      * <p>Returns the relating FontSize instance.</p>
      * 
      * @param aValue The font size as string (FontSizeType ::= Decimal | DecimalPerc "%").
      * 
      * @return FontSize instance.
      * 
      * @throws StnException If aValue could not be decoded.
      */
    public static FontSize Parse(string aValue) {
      FontSize sample = new FontSize();

      if (String.IsNullOrEmpty(aValue)) {
        throw new StnException(CXResMan.RM.GetString("msgEdFontNoValFmtErrM"),
                               CXResMan.RM.GetString("msgEdFontNoValFmtErrH"),
                               new CXHelpAttribute("hdlgErrEdFontFmtSize")
                               );
      }
      int percPos = aValue.IndexOf('%');
      if (percPos >= 0) {
        // The enum comment states the limits: absolute sizes are 1 to 100 points, and percentages
        // are clamped to 50 to 500.
        float sizeNum = 0f;
        
        // A "%" with no digits before it is rejected.
        if (percPos > 0) {
          // Only the text before the first "%" is read; anything after it is ignored, so "120%xyz"
          // is accepted as 120%.
          string perc = aValue.Substring(0, percPos);
          try {
            // Percentages must be integers written in invariant culture; "12.5%" fails and raises
            // the percentage error.
            int percNum = int.Parse(perc, CultureInfo.InvariantCulture);
            // Out-of-range values are clamped rather than rejected. For example, "20%" becomes 50
            // and "900%" becomes 500.
            percNum = Math.Min(percNum, 500);
            percNum = Math.Max(percNum, 50);

            sizeNum = (float)percNum;
          }
          catch(Exception e) {
            CXWAUtil.L_Ignore(e);
            throw new StnException(CXResMan.RM.GetString("msgEdFontSizePercErrM"),
                                   CXResMan.RM.GetString("msgEdFontSizePercErrH"),
                                   new CXHelpAttribute("hdlgErrEdFontFmtSize")
                                   );
          }
        }
        else {
          throw new StnException(CXResMan.RM.GetString("msgEdFontNoValFmtErrM"),
                                 CXResMan.RM.GetString("msgEdFontNoValFmtErrH"),
                                 new CXHelpAttribute("hdlgErrEdFontFmtSize")
                                 );
        }
        sample.m_sizeType = FontSizeType.Perc;
        sample.m_size     = sizeNum;
      }
      else {
        float sizeNum = ParseFloat(aValue);
        
        sample.m_sizeType = FontSizeType.Abs;
        sample.m_size     = sizeNum;
      }
      
      return sample;
    }
    
    /**
      * <p>Parses aValue and returns a the relating decimal.</p>
      * 
      * @param aValue A string with a decimal value.
      * 
      * @return The decimal representation of aValue.
      * 
      * @throws StnException If aValue can not be parsed.
      */
    private static float ParseFloat(string aValue) {
      // Absolute sizes use the current culture's decimal separator, so "10,5" is valid under a
      // German culture. Signs and thousands separators are not allowed.
      CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
      
      decimal sizeDec = 0.0M;
      try {
        sizeDec = decimal.Parse(aValue, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowDecimalPoint, ci);
      }
      catch (FormatException fe) { 
        CXWAUtil.L_Ignore(fe);
        throw new StnException(CXResMan.RM.GetString("msgFmtErrDecimal"),
                               CXResMan.RM.GetString("msgFmtErrDecimalH"),
                               new CXHelpAttribute("hdlgErrEdFontFmtDecimal"));
        
      }
      
      // Only whole numbers and halves are accepted. For example, 10.5 passes, while 10.25 raises
      // the format error.
      if ((sizeDec >= 1.0M) && (sizeDec <= 100.0M)) {
        double sizeD = (double)sizeDec;
        double sizeI = Math.Floor(sizeD);
        double r     = (sizeD-sizeI);
        if (r > 0 && r != 0.5) {
          throw new StnException(CXResMan.RM.GetString("msgEdFontSizeFmtErrM"),
                                 CXResMan.RM.GetString("msgEdFontSizeFmtErrH"),
                                 new CXHelpAttribute("hdlgErrEdFontFmtSize")
                                 );
        }
      } else {
        throw new StnException(CXResMan.RM.GetString("msgFontSizeRangeErrM"),
                               CXResMan.RM.GetString("msgFontSizeRangeErrH"),
                               new CXHelpAttribute("hdlgErrEdFontFmtSizeRange")
                               );
      }
      return (float)sizeDec;
    }
    #endregion Operational Section ......................

    #region Common methods ...................................
    /**
      * <p>Toggles between the specification types.</p>
      */
    public FontSizeType SizeType {
      get { return this.m_sizeType; }
      set { this.m_sizeType = value; }
    }
    
    /**
      * <p>The value of this font size.</p>
      */
    public float Size {
      get { return this.m_size; }
      set { this.m_size = value; }
    }

    /**
      * <p>Returns the absolute font size out of current state. If font size represents a 
      * percentual specification value returns aBaseSize * m_size / 100 otherwise m_size.</p>
      * 
      * @param aBaseSize The value for percentual calculation.
      * 
      * @return The absolute font size (Percentual value related to baseSize if m_size represents a percentual value).
      */
    public float GetSize(float aBaseSize) {
      float result = m_size;
      if (m_sizeType == FontSizeType.Perc) {
        // For example, 150% with a base of 12 points gives 18 points.
        result = (aBaseSize * m_size / 100.0F);
      }
      return result;
    }
    
    /**
      * <p>Returns the string representation of this object.</p>
      * 
      * @return String representation of this object.
      */
    public override String ToString() {
      String strResult = null;
      
      switch (this.m_sizeType) {
        case FontSizeType.Abs:
          // This uses the current culture, matching ParseFloat, so ToString followed by Parse
          // returns the same value.
          strResult = m_size.ToString();
        break;
        case FontSizeType.Perc:
          // Percentages are always whole numbers because Parse only produces integer percentages.
          int sizeInt = (int)m_size;
          strResult = sizeInt.ToString() + "%";
        break; 
      }

      return strResult;
    }
    #endregion .............................. Common methods
  }
}
