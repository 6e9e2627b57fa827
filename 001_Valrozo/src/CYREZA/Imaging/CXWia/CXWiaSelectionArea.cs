using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Imaging.CXWia
{
    /// <summary>
    /// Valrozo.STN.Imaging.CXWia.CXWiaSelectionArea provides a simple way to
    /// define and use an position and sizing calculation with or without an source data format,
    /// e.G. PPI for transformation and calculation, generally related data.
    /// </summary>
    public class CXWiaSelectionArea
    {
        /// <summary>
        /// The absolute dimension of the selection, without any offset.
        /// </summary>
        private Rectangle m_selection;
        /// <summary>
        /// Holds the full size of the selection.
        /// </summary>
        private Size m_fullSize;
        /// <summary>
        /// Provides the original base dpi, used for further calculations,
        /// e.G. providing an destination base and duplifying the content.
        /// </summary>
        private int m_baseDpi;
        /// <summary>
        /// Specifies the requested paper format
        /// </summary>
        private CXPaperFormat.PaperSizeType m_paperSizeType;

        /// <summary>
        /// The default constructor does nothing than inits the components.
        /// </summary>
        public CXWiaSelectionArea()
        {
            // The empty constructor leaves m_baseDpi at 0, so HasSelection is false.
            Init();
        }//CXWiaSelectionArea()

        /// <summary>
        /// Erases all set values.
        /// </summary>
        public void Init()
        {
            m_selection = Rectangle.Empty;
            m_fullSize = Size.Empty;
            m_baseDpi = 0;
            m_paperSizeType = CXPaperFormat.PaperSizeType.Unspecified;
        }

        /// <summary>
        /// The extended constructor is used to describe the content of an
        /// existing selection.
        /// </summary>
        /// <param name="aBaseDpi">The selection base resolution how it has to be handled</param>
        /// <param name="aDestDpi">The resultion to transform on</param>
        /// <param name="aBaseSelection">The selection rectangle</param>
        /// <param name="aFullSelSize">The full selection size</param>
        /// <param name="aPaperSizeType">The requested paper format</param>
        public CXWiaSelectionArea(int aBaseDpi, int aDestDpi, Rectangle aBaseSelection, Size aFullSelSize,
                                  CXPaperFormat.PaperSizeType aPaperSizeType)
        {
            // If any input is zero or empty, the object stays all zero and HasSelection is false.
            if (aBaseDpi != 0 &&
                aDestDpi != 0 &&
                !aBaseSelection.IsEmpty &&
                !aFullSelSize.IsEmpty)
            {
                // The base resolution is set before the transform so that TransformUnit scales by
                // destination/base. Example: base 100 and destination 300 map Left 10 to 30.
                m_baseDpi = aBaseDpi;
                int tmpLeft = TransformUnit(aDestDpi, aBaseSelection.Left);
                int tmpTop = TransformUnit(aDestDpi, aBaseSelection.Top);
                int tmpWidth = TransformUnit(aDestDpi, aBaseSelection.Width);
                int tmpHeight = TransformUnit(aDestDpi, aBaseSelection.Height);
                m_selection = new Rectangle(tmpLeft, tmpTop,
                                            tmpWidth, tmpHeight);
                // The edge test uses the untransformed base values, so a selection that touches
                // the right or bottom edge keeps touching it after rounding.
                Boolean tmpToFullRight = (aBaseSelection.Right == aFullSelSize.Width);
                Boolean tmpToFullBottom = (aBaseSelection.Bottom == aFullSelSize.Height);
                // Example: with a full width of 100, a selection 10 + 90 at ratio 3 gives 30 + 270
                // = 300. For a selection that does not reach the edge, the full width is scaled
                // separately.
                int tmpCropWidth = (tmpToFullRight ? tmpLeft + tmpWidth
                                                   : TransformUnit(aDestDpi, aFullSelSize.Width));
                int tmpCropHeight = (tmpToFullBottom ? tmpTop + tmpHeight
                                                     : TransformUnit(aDestDpi, aFullSelSize.Height));
                m_fullSize = new Size(tmpCropWidth, tmpCropHeight);
                // From here on the stored rectangle is in destination units, so the destination
                // becomes the new base resolution.
                m_baseDpi = aDestDpi;
                m_paperSizeType = aPaperSizeType;
            }
        }//CXWiaSelectionArea()

        /// <summary>
        /// Provides a true clone of the current object without referencing existing objects.
        /// </summary>
        /// <returns></returns>
        public CXWiaSelectionArea Clone()
        {
            // Rectangle and Size are value types, so copying the fields gives a clone that is
            // fully independent.
            CXWiaSelectionArea retVal = new CXWiaSelectionArea();
            retVal.m_selection = m_selection;
            retVal.m_fullSize = m_fullSize;
            retVal.m_baseDpi = m_baseDpi;
            retVal.m_paperSizeType = m_paperSizeType;
            return retVal;
        }//Clone()


        /**
         * Properties of a CXWiaSelectionArea.
         * */

        /// <summary>
        /// Provides an estimation about whether the CXWiaSelectionArea really declares a selection
        /// or if it is void.
        /// </summary>
        public Boolean HasSelection
        {
            // Only a positive base resolution counts as a selection. The rectangle is not checked.
            get { return m_baseDpi > 0; }
        }//HasSelection()

        /// <summary>
        /// Returns the selection rectangle.
        /// </summary>
        public Rectangle Selection
        {
            get { return m_selection; }
            set { m_selection = value; }
        }

        /// <summary>
        /// Provides the size of the source format.
        /// </summary>
        public Size FullSize
        {
            get { return m_fullSize; }
            set { m_fullSize = value; }
        }

        /// <summary>
        /// Returns the underlying base resolution.
        /// </summary>
        public int BaseResolution
        {
            get { return m_baseDpi; }
            set { m_baseDpi = value; }
        }

        /// <summary>
        /// Specifies the PaperSizeType that the package intends to comply with.
        /// </summary>
        public CXPaperFormat.PaperSizeType SelectionFormat
        {
            get { return m_paperSizeType; }
            set { m_paperSizeType = value; }
        }


        /// <summary>
        /// Estimates whether the selection Rectangle hits the right border of the
        /// source format.
        /// </summary>
        public Boolean ToFullRight
        {
            // Exact equality, so the stored selection and the full size must use the same units.
            get { return m_selection.Left + m_selection.Width == m_fullSize.Width; }
        }

        /// <summary>
        /// Estimates whether the selection Rectangle hits the buttom border of the
        /// source format.
        /// </summary>
        public Boolean ToFullBottom
        {
            get { return m_selection.Top + m_selection.Height == m_fullSize.Height; }
        }

        /// <summary>
        /// Transforms the current selection using the ration between the underlying
        /// baseformat of the current selection objectr and the destination base.
        /// </summary>
        /// <param name="destDpi">The destination base for transformation</param>
        /// <param name="aFullSelSize">The complete size of the selection</param>
        /// <returns></returns>
        public Rectangle TransformSelection(int destDpi, Size aFullSelSize)
        {
            int tmpLeft = TransformUnit(destDpi, m_selection.Left);
            int tmpTop = TransformUnit(destDpi, m_selection.Top);
            int tmpWidth = TransformUnit(destDpi, m_selection.Width);
            int tmpHeight = TransformUnit(destDpi, m_selection.Height);
            // With an empty full size the edges are only scaled and not snapped.
            if (!aFullSelSize.IsEmpty)
            {
                if (ToFullRight)
                {
                    // Snaps to the edge so that rounding cannot leave a one-pixel gap or an
                    // overhang. Example: Left 33 with a full width of 400 gives a width of 367.
                    tmpWidth = aFullSelSize.Width - tmpLeft;
                }
                if (ToFullBottom)
                {
                    tmpHeight = aFullSelSize.Height - tmpTop;
                }
            }
            return new Rectangle(tmpLeft, tmpTop,
                                 tmpWidth, tmpHeight);
        }//TransformSelection()

        /// <summary>
        /// TransformUnit() multiplys the current unit by the ratio between the current
        /// base resolution and the destination base resolution.
        /// </summary>
        /// <param name="destBase">The destination base</param>
        /// <param name="srcUnit">The unit that iss to transform</param>
        /// <returns></returns>
        private int TransformUnit(int destBase, int srcUnit)
        {
            int tmpRes = srcUnit;
            // Without a positive base or destination the value is returned unchanged.
            if (m_baseDpi > 0 &&
                destBase > 0)
            {
                double tmpRatio = (double)destBase / (double)(m_baseDpi);
                // Rounds to the nearest value. Example: 7 at 100 to 150 DPI gives 10.5, which
                // rounds to 10 because Math.Round rounds halves to the even neighbour.
                tmpRes = (int)Math.Round((double)(srcUnit) * tmpRatio);
            }
            return tmpRes;
        }//TransformUnit()


    }//class CXWiaSelectionArea
}//ns Valrozo.STN.Imaging.CXWia
