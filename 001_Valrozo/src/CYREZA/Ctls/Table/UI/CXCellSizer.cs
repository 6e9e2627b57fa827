/*
 * Resizes table columns and spreads width changes over a range of columns in proportion to their
 * current widths. resizeColBy changes one column, optionally trading width with its right
 * neighbour, and returns the change actually applied. distributeDelta spreads a delta over every
 * column from a start index onward and returns the part it could not place. Both use sizeRates and
 * previousStartColumn: rates are taken from the widths once per start column and reused until the
 * start column changes or l_Reset clears them.
 */
using System;
using System.Collections;

using Valrozo.CYREZA.Ctls.Table.Model;

namespace Valrozo.CYREZA.Ctls.Table.UI
{
    public class CXCellSizer
    {
        private CXTableView tableView;
        /// <summary>
        /// One float per column: 0 leaves the column out, and a positive value is its share of the
        /// included width.
        /// </summary>
        private ArrayList sizeRates;
        /// <summary>
        /// Start column that sizeRates was built for; -1 after l_Reset, so the next request always
        /// rebuilds the rates.
        /// </summary>
        private int previousStartColumn;

        public CXCellSizer(CXTableView aTableView)
        {
            tableView = aTableView;
            // Starts with no rates, so the first resize or distribution builds them.
            l_Reset();
        }
        //---------------------------------------------------------------------
        private ICXTableColsModel ColsModel
        {
            get
            {
                // Reads the table view's column model on each use rather than keeping its own
                // reference.
                return tableView.ColsModel;
            }
        }
        //---------------------------------------------------------------------
        internal void l_Reset()
        {
            sizeRates = null;
            previousStartColumn = -1;
        }
        //---------------------------------------------------------------------
        internal int resizeColBy(int aColumnIndex, int aDelta)
        {
            // Resizing the last column clears the cached rates. For any other column, the rates
            // for the columns to its right are rebuilt only when that start column differs from
            // the cached one.
            if (aColumnIndex == ColsModel.ColumnCount-1)
            {   l_Reset();
            }
            else
            {   if (previousStartColumn != aColumnIndex+1) initSizes(aColumnIndex+1);
            }

            int aResultDelta = aDelta;

            if (aDelta != 0)
            {
                // ResizeOthersOff changes only this column, clamped to what getPossibleWidthChange
                // allows. A mode other than the two handled here leaves all widths as they are and
                // returns aDelta unchanged.
                if (tableView.ResizeMode == ColResizeMode.ResizeOthersOff)
                {
                    aResultDelta = ColsModel[aColumnIndex].getPossibleWidthChange(aDelta);
                    ColsModel[aColumnIndex].Width += aResultDelta;
                }
                else if(tableView.ResizeMode == ColResizeMode.ResizeNext)
                {
                    int aMin;
                    int aMax;

                    // Growing takes width from the next column, so the result is the smaller of
                    // what this column can grow and what the next can shrink. For example, aDelta
                    // 10 with the next column reporting -4 for -10 gives aMin 4, so at most 4 is
                    // applied. With no next column, aMin stays aDelta.
                    if (aDelta > 0)
                    {   aMin = aDelta;
                        if (aColumnIndex < tableView.ColumnCount-1) aMin = - ColsModel[aColumnIndex+1].getPossibleWidthChange(-aDelta);

                        aMax=ColsModel[aColumnIndex].getPossibleWidthChange(aDelta);
                        aResultDelta = Math.Min(aMin, aMax);
                    }
                    else
                    {   aMin = ColsModel[aColumnIndex].getPossibleWidthChange(aDelta);

                        aMax = aDelta;
                        if (aColumnIndex < tableView.ColumnCount-1) aMax = - ColsModel[aColumnIndex+1].getPossibleWidthChange(-aDelta);
                        // Shrinking mirrors this with negative numbers, and Math.Max picks the
                        // change closest to zero. For example, -10 requested, with this column
                        // allowing -10 and the next reporting 6 for +10, gives -6.
                        aResultDelta = Math.Max(aMin, aMax);
                    }

                    ColsModel[aColumnIndex].Width += aResultDelta;
                    // The neighbour takes the opposite change, so the sum of the two widths stays
                    // the same.
                    if (aColumnIndex < tableView.ColumnCount-1) ColsModel[aColumnIndex+1].Width -= aResultDelta;
                }
            }
            
            return aResultDelta;
        }
        //---------------------------------------------------------------------
        internal void initSizes(int aStartCol)
        {
            // Columns before aStartCol get 0 and the rest 1, then calcNewRates turns the ones into
            // width shares. For example, widths 100, 50 and 150 with start 1 give 0, 0.25 and
            // 0.75.
            previousStartColumn = aStartCol;

            sizeRates = new System.Collections.ArrayList();

            for(int i=0; i<ColsModel.ColumnCount; i++)
            {
                if (i<aStartCol)
                {   sizeRates.Add(0f);
                }
                else
                {   sizeRates.Add(1f);
                }
            }
            calcNewRates(sizeRates);
        }
        //---------------------------------------------------------------------
        private void calcNewRates(ArrayList aRatesList)
        {
            // Only columns with a positive rate count, both in the total and in being rewritten;
            // zero entries stay zero.
            int aTotalWidth = calcTotalWidth(aRatesList);

            for (int i=0; i<ColsModel.ColumnCount; i++)
            {
                if ((float)aRatesList[i] > 0.0f)
                {   CXTableColumn aTableCol = ColsModel[i];
                    aRatesList[i] = (float)aTableCol.Width/(float)aTotalWidth;
                }
            }
        }
        //---------------------------------------------------------------------
        private int calcTotalWidth(ArrayList aRatesList)
        {
            int aTotalWidth = 0;
            for (int i=0; i<ColsModel.ColumnCount; i++)
            {
                if ((float)aRatesList[i] > 0.0f) aTotalWidth = aTotalWidth + ColsModel[i].Width;
            }
            return aTotalWidth;
        }
        //---------------------------------------------------------------------
        internal int distributeDelta(int aStartCol, int aDelta)
        {
            // The distribution below never changes sizeRates itself, so repeated calls with the
            // same start column work from the proportions captured here.
            if (aStartCol != previousStartColumn) initSizes(aStartCol);
            return distributeDelta(sizeRates, aDelta);
        }
        //---------------------------------------------------------------------
        private int distributeDelta(ArrayList aRatesList, int aDelta)
        {
            int aResultDelta = aDelta;

            // The target total is the included width plus aDelta; each included column then asks
            // for floor(rate * target).
            int aTargetWidth = calcTotalWidth(aRatesList) + aDelta;
            bool isCorrectionNeeded = false;

            ArrayList newSizeRates = new System.Collections.ArrayList();
            for(int i=0; i<ColsModel.ColumnCount;i++)
            {
                float aRate = (float)aRatesList[i];
                if (aRate > 0.0f)
                {
                    CXTableColumn aTableCol = ColsModel[i];
                    
                    int  aTargetColumnWidth = (int) Math.Floor((double)(aRate * aTargetWidth));

                    int aColDelta = aTargetColumnWidth - aTableCol.Width;
                    int aPossibleDelta = aTableCol.getPossibleWidthChange(aColDelta);
                    // A column that cannot take its full share is set to what it can take and is
                    // dropped from further rounds by getting rate 0.
                    aTableCol.setWidthWithoutEvent(aTableCol.Width + aPossibleDelta);
            
                    aResultDelta = aResultDelta - aPossibleDelta;
                
                    if (aPossibleDelta!=aColDelta)
                    {   newSizeRates.Add(0.0f);
                        isCorrectionNeeded = true;
                    }
                    else
                    {   newSizeRates.Add(aRate);
                    }
                }
                else
                {    newSizeRates.Add(0.0f);
                }
            }

            // For example, widths 100 and 50 (rates about 0.667 and 0.333) with aDelta 10 give
            // target 160, new widths 106 and 53, and a remainder of 1 from flooring. With aDelta
            // -10 they give 93 and 46 and a remainder of +1, since flooring overshoots a shrink.
            if (!isCorrectionNeeded)
            {
                if (aResultDelta != 0)
                {
                    calcNewRates(newSizeRates);
                    aResultDelta = distributeRemainingDelta(newSizeRates, aResultDelta);
                }
                return aResultDelta;
            }
            else
            {
                // After a column was clamped, the rates of the rest are recomputed from their new
                // widths and the leftover is spread again. Each such round removes at least one
                // column, so the recursion ends.
                calcNewRates(newSizeRates);
                return distributeDelta(newSizeRates, aResultDelta);
            }
        }
        //---------------------------------------------------------------------
        private int distributeRemainingDelta(ArrayList aRatesList, int aDelta)
        {
            // The rounding remainder goes to the model's last column whatever the rates say, and
            // whatever that column cannot take is returned.
            CXTableColumn aFirstCol = ColsModel[ColsModel.ColumnCount-1];
            int aPossibleDelta = aFirstCol.getPossibleWidthChange(aDelta);
            aFirstCol.setWidthWithoutEvent(aFirstCol.Width + aPossibleDelta);
            return aDelta - aPossibleDelta;
        }
    }
}
