/*
 * Collects rectangles, each paired with a styled fill, and paints them over one shape in order,
 * clipping each fill to its own rectangle. The result is a shape made of differently styled bands.
 * AddNewArea keeps only areas whose style has a colour or a visual style. Both Paint overloads
 * save the graphics clip, replace it for each area, and restore it afterwards. L_Dispose releases
 * every area and empties the list.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Theme;

namespace Valrozo.CYREZA.Utils
{
	#region Class CxCompositePaint

	public class CXCompositePaint
	{
        #region Class CXCompositePaintArea

        /// <summary>
        /// Pairs a target rectangle with its fill style. The style is kept only if it would paint
        /// something.
        /// </summary>
        public class CXCompositePaintArea
        {
            Rectangle
                m_rect;

            CXStyledArea
                m_styledArea;

            // Constructor
            #region Constructor

            public
            CXCompositePaintArea(Rectangle aRect, CXStyledArea aStyledArea)
            {
                m_rect = aRect;
                // A style with an empty colour and no visual style is dropped. m_styledArea then
                // stays null, and AddNewArea rejects the area on that basis.
                if (   !aStyledArea.Color.IsEmpty
                    || aStyledArea.VisualStyle != CXVisualControlStyle.None
                   )
                {
                    m_styledArea = aStyledArea;
                }
            }
            #endregion Constructor

            // This is the proper Dispose function.
            #region Dispose functions

            internal
            void
            L_Dispose()
            {
                m_styledArea = null;
            }
            #endregion Dispose functions

            #region Public accessors

            public
            Rectangle
            PaintRect
            {
                get { return m_rect; }
            }

            public
            CXStyledArea
            StyledArea
            {
                get { return m_styledArea; }
            }
            #endregion Public accessors
        }


        #endregion Class CXCompositePaintArea


        // Structural.
        List<CXCompositePaintArea>     m_areaList;

        // Constructor.
        #region Constructor

        public
        CXCompositePaint()
        {
            m_areaList = new List<CXCompositePaintArea>();
        }
        #endregion Constructor

        // This is the proper Dispose function.
        #region Dispose functions

        internal
        void
        L_Dispose()
        {
            // Each area drops its style reference before the list is emptied, so the object can be
            // filled again with AddNewArea.
            foreach (CXCompositePaintArea curArea in m_areaList)
            {
                curArea.L_Dispose();                
            }
            m_areaList.Clear();
        }
        #endregion Dispose functions

        #region Public accessors

        /// <summary>
        /// Returns the live list. Items added through it skip the style check in AddNewArea, and
        /// Paint reads StyledArea without a null check.
        /// </summary>
        public List<CXCompositePaintArea> AreaList { get { return m_areaList; } }
        #endregion Public accessors


        #region Class implementation

        /// <summary>
        /// Returns true only when the area was stored. Areas with nothing to paint are discarded
        /// and give false.
        /// </summary>
        public
        bool
        AddNewArea(Rectangle aRect, CXStyledArea aStyledArea)
        {
            bool   result  = false;
            CXCompositePaintArea  newArea = new CXCompositePaintArea(aRect, aStyledArea);

            if (newArea.StyledArea != null)
            {
                m_areaList.Add(newArea);
                result = true;
            }

            return result;
        }

        public
        void
        Paint(Graphics aGrfx, Rectangle aRectangle)
        {
            // The current clip bounds are saved so the per-area clipping below can be undone after
            // the loop.
            RectangleF    savedClip   = aGrfx.ClipBounds;

            foreach (CXCompositePaintArea curArea in m_areaList)
            {
                // SetClip replaces the clip rather than intersecting with it, so each fill shows
                // only inside its area. Where areas overlap, later ones paint over earlier ones.
                aGrfx.SetClip(curArea.PaintRect);
                // The brush is built from the area's rectangle, so a gradient or angle follows
                // that area and not the whole shape. The using block disposes it after each fill.
                using (Brush  fillBrush   = CXPaintUtil.GetStyledFillBrush   ( curArea.StyledArea.VisualStyle
                                                                             , curArea.PaintRect
                                                                             , curArea.StyledArea.Color
                                                                             , curArea.StyledArea.Percentage
                                                                             , curArea.StyledArea.Angle
                                                                             )

			          )
                {
                    // The whole aRectangle is filled, but the clip limits the visible paint to the
                    // area's rectangle.
                    aGrfx.FillRectangle(fillBrush, aRectangle);
                }
            }
            // Empty saved bounds are treated as having had no clip and are reset. Otherwise, the
            // saved bounds are restored as a rectangular clip.
            if (savedClip.IsEmpty)
            {
                aGrfx.ResetClip();
            }
            else
            {
                aGrfx.SetClip(savedClip);
            }

        }

        public
        void
        Paint(Graphics aGrfx, GraphicsPath aGrfxPath)
        {
            RectangleF    savedClip   = aGrfx.ClipBounds;

            foreach (CXCompositePaintArea curArea in m_areaList)
            {
                aGrfx.SetClip(curArea.PaintRect);
                using (Brush  fillBrush   = CXPaintUtil.GetStyledFillBrush   ( curArea.StyledArea.VisualStyle
                                                                             , curArea.PaintRect
                                                                             , curArea.StyledArea.Color
                                                                             , curArea.StyledArea.Percentage
                                                                             , curArea.StyledArea.Angle
                                                                             )

                      )
                {
                    // Same as the rectangle overload, except that the shared path is filled, so
                    // each area paints the part of the path inside its rectangle.
                    aGrfx.FillPath(fillBrush, aGrfxPath);
                }
            }
            if (savedClip.IsEmpty)
            {
                aGrfx.ResetClip();
            }
            else
            {
                aGrfx.SetClip(savedClip);
            }
        }

        #endregion
    }

	#endregion Class CxCompositePaint
}
