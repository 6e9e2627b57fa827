/*
 * Describes named paper sizes in millimetres and converts them to and from pixel sizes.
 * GetAllPaperFormats builds one entry per PaperSizeType value in enum order, with a localised name
 * looked up from the enum name and a hard-coded width and height. Unspecified gets 0 x 0 and may
 * take its name from a caller-given key. StandardPaperFormats builds that list once, without the
 * key, and keeps it in a static field. GetPaperFormat searches the list and falls back to its
 * first entry. IsValidSize converts pixels to millimetres at a given dpi and accepts sizes within
 * a tolerance that grows with the reference length.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace Valrozo.CYREZA.Utils
{
    public class CXPaperFormat
    {
        /// <summary>
        /// Each LS member has the same dimensions as its partner with width and height swapped.
        /// Enum order sets list order, with Unspecified first. A new member also needs a case in
        /// GetAllPaperFormats, or it gets 0 x 0.
        /// </summary>
        public enum PaperSizeType 
        { 
            Unspecified,
            DINA4, DINA5, DINA6,  
            DINB5, DINC6, 
            DINA4LS, DINA5LS, DINA6LS, 
            DINB5LS, DINC6LS,
            Pic0913, Pic1015, Pic1318,
            Pic0913LS, Pic1015LS, Pic1318LS,
            Letter, Legal, Executive, 
            LetterLS, LegalLS, ExecutiveLS
        }
        /// <summary>
        /// Filled on the first StandardPaperFormats read and reused afterwards.
        /// </summary>
        private static List<CXPaperFormat> sm_availableFormats;
        private PaperSizeType m_paperSize; 
        private string m_name;
        private float m_width;
        private float m_height;

        public CXPaperFormat(PaperSizeType aPaperSize, String aName, float aWidth, float aHeight)
        {
            m_paperSize = aPaperSize;
            m_name = aName;
            m_width = aWidth;
            m_height = aHeight;
        }

        /// <summary>
        /// Every caller receives the same List instance, so changes made to it are seen by all
        /// later callers and by GetPaperFormat.
        /// </summary>
        public static List<CXPaperFormat> StandardPaperFormats
        {
            get
            {
                if (sm_availableFormats == null)
                {
                    sm_availableFormats = GetAllPaperFormats(null);
                }
                return sm_availableFormats;
            }
        }

        /// <summary>
        /// Linear search. A value that is not in the list returns element 0, which is Unspecified
        /// because it is declared first. GetPaperFormat(Legal), for example, yields 216 x 356.
        /// </summary>
        public static CXPaperFormat GetPaperFormat(PaperSizeType aPaperSizeType)
        {
            CXPaperFormat pf = StandardPaperFormats[0];
            foreach (CXPaperFormat paperFormat in StandardPaperFormats)
            {
                if (paperFormat.PaperSize == aPaperSizeType)
                {
                    pf = paperFormat;
                    break;
                }
            }
            return pf;
        }

        // anUnspecKey: key for standard paper size ("standard size"/"DIN-Erweiterung")
        public static List<CXPaperFormat> GetAllPaperFormats(string anUnspecKey)
        {
            // Builds a new list on every call, unlike StandardPaperFormats.
            List<CXPaperFormat> cxpfl = new List<CXPaperFormat>();
            foreach (PaperSizeType pst in Enum.GetValues(typeof(PaperSizeType)))
            {
                // The resource key is the prefix plus the enum name, so DINA4 looks up
                // "dlgPaperSizeNameDINA4".
                string psk = "dlgPaperSizeName" + pst.ToString();                

                string psName = CXResMan.RTM.GetString(psk);
                // These stay 0 for Unspecified, which makes ToString omit the dimensions.
                float a4Width = 0;
                float a4Height = 0;
                switch (pst)
                {
                    case PaperSizeType.Unspecified :
                        // A null or empty key keeps the default name looked up above.
                        if (!String.IsNullOrEmpty(anUnspecKey))
                        {
                            psName = CXResMan.RTM.GetString(anUnspecKey);
                        }
                        break; 
                    case PaperSizeType.DINA4 : 
                        a4Width = 210;
                        a4Height = 297;
                        break;
                    case PaperSizeType.DINA5 : 
                        a4Width = 148;
                        a4Height = 210;
                        break;
                    case PaperSizeType.DINA6 : 
                        a4Width = 105;
                        a4Height = 148;
                        break;
                    case PaperSizeType.DINB5 : 
                        a4Width = 176;
                        a4Height = 250;
                        break;
                    case PaperSizeType.DINC6 : 
                        a4Width = 114;
                        a4Height = 162;
                        break;
                    case PaperSizeType.DINA4LS : 
                        a4Width = 297;
                        a4Height = 210;
                        break;
                    case PaperSizeType.DINA5LS : 
                        a4Width = 210;
                        a4Height = 148;
                        break;
                    case PaperSizeType.DINA6LS :
                        a4Width = 148;
                        a4Height = 105;
                        break;
                    case PaperSizeType.DINB5LS : 
                        a4Width = 250;
                        a4Height = 176;
                        break;
                    case PaperSizeType.DINC6LS :
                        a4Width = 162;
                        a4Height = 114;
                        break;
                    case PaperSizeType.Pic0913 : 
                        a4Width = 89;
                        a4Height = 133;
                        break;
                    case PaperSizeType.Pic1015 :
                        a4Width = 102;
                        a4Height = 152;
                        break;
                    case PaperSizeType.Pic1318 :
                        a4Width = 127;
                        a4Height = 178;
                        break;
                    case PaperSizeType.Pic0913LS :
                        a4Width = 133;
                        a4Height = 89;                       
                        break;
                    case PaperSizeType.Pic1015LS :
                        a4Width = 152;
                        a4Height = 102;                       
                        break;
                    case PaperSizeType.Pic1318LS :
                        a4Width = 178;
                        a4Height = 127;                       
                        break;
                    case PaperSizeType.Letter :
                        a4Width = 216;
                        a4Height = 279;                        
                        break;
                    case PaperSizeType.Legal :
                        a4Width = 216;
                        a4Height = 356;                        
                        break;
                    case PaperSizeType.Executive :
                        a4Width = 184;
                        a4Height = 267;                        
                        break;
                    case PaperSizeType.LetterLS :
                        a4Width = 279;
                        a4Height = 216;                        
                        break;
                    case PaperSizeType.LegalLS :
                        a4Width = 356;
                        a4Height = 216;                        
                        break;
                    case PaperSizeType.ExecutiveLS :
                        a4Width = 267;
                        a4Height = 184;                       
                        break;
                }                
                cxpfl.Add(new CXPaperFormat(pst, psName, a4Width, a4Height));
            }
            return cxpfl;
        }       

        public PaperSizeType PaperSize
        {
            get { return m_paperSize; }
        }

        public String Name
        {
            get { return m_name; }
        }

        public float Width
        {
            get { return m_width; }
        }

        public float Height
        {
            get { return m_height; }
        }

        /// <summary>
        /// Size.IsEmpty is true only when both sides are 0, so a size with one zero side is still
        /// compared. For example, A4 at 300 dpi: 2480 px becomes 209.97 mm and 3508 px becomes
        /// 297.01 mm, both within ±2 of 210 and 297.
        /// </summary>
        public bool IsValidSize(Size aSizeInPixel, int aDpi)
        {
            bool valid = false;
            if (!aSizeInPixel.IsEmpty)
            {
                float wmm = ConvertToMM(aDpi, aSizeInPixel.Width);
                float hmm = ConvertToMM(aDpi, aSizeInPixel.Height);
                valid = IsValidExtend(wmm, m_width) && IsValidExtend(hmm, m_height);                
            }
            return valid;
        }

        /// <summary>
        /// For example, A4 width at 300 dpi: 300 / 25.4 × 210 = 2480.3, which rounds to 2480.
        /// </summary>
        public int GetWidthInPixel(int dpi)
        {
            return ConverToPixel(dpi, m_width);
        }

        public int GetHeightInPixel(int dpi)
        {
            return ConverToPixel(dpi, m_height);
        }

        /// <summary>
        /// The tolerance is 1.5 mm up to a reference of 150 mm, 2 mm above that up to 600 mm, and 3
        /// mm above 600 mm. Both bounds are inclusive, so A6's 105 mm accepts 103.5 to 106.5. None
        /// of the listed formats exceed 600 mm.
        /// </summary>
        private bool IsValidExtend(float anExtensionInMM, float aRefExtensionInMM)
        {
            float toleranz = 1.5F;
            if (aRefExtensionInMM > 150)
            {
                if (aRefExtensionInMM > 600)
                    toleranz = 3F;
                else 
                    toleranz = 2F;
            }
            return anExtensionInMM >= aRefExtensionInMM - toleranz &&
                   anExtensionInMM <= aRefExtensionInMM + toleranz;
        }

        /// <summary>
        /// Uses 25.4 mm per inch. Math.Round's default rounds an exact .5 to the even neighbour.
        /// </summary>
        private int ConverToPixel(int dpi, float mm)
        {
            return (int)Math.Round(((double)dpi/(double)25.4) * mm);
        }

        /// <summary>
        /// Inverse of ConverToPixel, with no rounding, so tolerance checks see fractional
        /// millimetres.
        /// </summary>
        private float ConvertToMM(int dpi, int px)
        {
            return (float)((double)px*(double)25.4/(double)dpi);
        }

        /// <summary>
        /// Produces, for example, "name (210 mm x 297 mm)". The dimension part is left out unless
        /// both sides are positive.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(m_name);
            if (m_width > 0 && m_height > 0)
            {
                sb.Append(" (");
                sb.Append(m_width.ToString());
                sb.Append(" mm x ");
                sb.Append(m_height.ToString());
                sb.Append(" mm)");
            }
            return sb.ToString();
        }
    }
} 
