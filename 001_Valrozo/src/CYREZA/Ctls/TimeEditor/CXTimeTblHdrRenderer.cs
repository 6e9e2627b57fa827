using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Theme;

namespace Valrozo.CYREZA.Ctls.TimeEditor
{
    /// <summary>
    /// Time-Editor
    /// </summary>
    public class CXTimeTblHdrRenderer : CXDefaultCellRenderer
    {
        #region Private variables
        /// <summary>
        /// Abbr for hour
        /// </summary>
        private String m_hourAbbr;

        /// <summary>
        /// Abbr for minute
        /// </summary>
        private String m_minAbbr;
        #endregion Private variables

        #region Construction and destruction
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aReferredType">Referred type. Normally typeof(object), but may be a more specific type if renderer is to be used for dedicated columns only.</param>
        public CXTimeTblHdrRenderer(Type aReferredType)
            : base(aReferredType)
        { L_Init(); }

        /// <summary>
        /// CXTimeTblHdrRenderer destructor
        /// </summary>
        public override void L_Dispose()
        {
            // The disposed check guards against running the base dispose twice.
            if (!L_IsDisposed)
            {
                base.L_Dispose();
            }
        }

        /// <summary>
        /// Virtual dispose of Windows.Forms.Control
        /// </summary>
        /// <param name="disposing">Explicit user dispose?</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            base.Dispose(disposing);
        }

        private void L_Init()
        {
            VerticAlign = StringAlignment.Center;
            HorizAlign = StringAlignment.Center;


            m_hourAbbr = CXResMan.RTM.GetString("ctlTimeEditHourAbbr");
            m_minAbbr = CXResMan.RTM.GetString("ctlTimeEditMinAbbr");
        }
        #endregion Construction and destruction

        /// <summary>
        /// Clones the entire object.
        /// </summary>
        /// <returns>A clone of this instance.</returns>
        public override object Clone()
        {
            CXTimeTblHdrRenderer l_clonedRend = new CXTimeTblHdrRenderer(ReferredType);
            CloneContent(l_clonedRend);

            return l_clonedRend;
        }

        /// <summary>
        /// Clones the entire content to cloned object.
        /// </summary>
        protected override void CloneContent(CXGenCellRenderer aGenCellRend)
        {
            base.CloneContent(aGenCellRend);
        }

        #region Internal properties

        /// <summary>
        /// Hour abbr.
        /// </summary>
        internal String HourAbbr
        {
            get { return m_hourAbbr; }
        }

        /// <summary>
        /// Minute abbr.
        /// </summary>
        internal String MinAbbr
        {
            get { return m_minAbbr; }
        }
        #endregion Internal properties

        #region Internal functions
        /// <summary>
        /// Prepares the cell with the given row and column index.
        /// </summary>
        /// <param name="aTableView">The table view.</param>
        /// <param name="aRowIndex">Index of row to draw.</param>
        /// <param name="aColumnIndex">Index of column to draw.</param>
        /// <param name="isHotCell">Is the cell hot due to mouse move over it?</param>
        public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell)
        {
            // Do inherited prepare
            base.L_Prepare(aTableView, aRowIndex, aColumnIndex, isHotCell);

            // Column 0 is the hour column and the remaining columns hold minutes. In 12-hour mode
            // an AM/PM column is added at the start or the end.
            int i_firstMinCol = 1;
            int i_lastMinCol = aTableView.TableModel.ColumnCount - 1;
            string txt = null;
            if (CXDateTime.IsIn12HourMode)
            {
                if (CXDateTime.AmPmDesignatorAtStart)
                {
                    // The AM/PM column at the start gets an empty header and moves the hour column
                    // to index 1.
                    if (aColumnIndex == 0) txt = "";
                    i_firstMinCol++;
                }
                else
                {
                    // The AM/PM column at the end gets an empty header, and the last minute column
                    // is shifted back by one.
                    if (aColumnIndex == aTableView.TableModel.ColumnCount - 1) txt = "";
                    i_lastMinCol--;
                }
            }
            if (txt != null)
            {
                L_SetText(txt);
            }
            else
            {
                // The hour abbreviation goes only on the column just before the first minute
                // column; every other column shows the minute abbreviation.
                if (aColumnIndex == i_firstMinCol - 1) L_SetText(m_hourAbbr);
                else L_SetText(m_minAbbr);
            }
        }

        /// <summary>
        /// Virtual OnPaintBackground PaintEvent handler (called by base.OnPaint()).
        /// </summary>
        /// <param name="pea">PaintEventArgs</param>
        protected override void OnPaintBackground(PaintEventArgs pea)
        {
            base.OnPaintBackground(pea);

            // A line along the bottom of the clip area separates the header from the rows. It is
            // drawn one pixel up so that it stays inside the area.
            pea.Graphics.DrawLine(CXUITheme.Pens.ToolWinMinText,
                pea.ClipRectangle.Left, pea.ClipRectangle.Bottom - 1, 
                pea.ClipRectangle.Right, pea.ClipRectangle.Bottom - 1);
        }
        #endregion Internal functions
    }
}
