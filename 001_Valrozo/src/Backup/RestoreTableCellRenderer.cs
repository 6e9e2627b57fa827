/*
 * Draws the cells of a seven-column restore table: a warning column followed by type, generation,
 * time, size, file count and directory count. Each override branches on the current column. The
 * warning column gets an icon, a 16×16 preferred size and a help tooltip. The size column shows
 * Bytes, KB or MB, with the exact byte count as its tooltip. Generation, file and directory
 * columns are centered. Negative size or count values mean "no value" and are shown as
 * placeholders.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Valrozo.Main;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.Table;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Help;

namespace Valrozo.Backup
{
	public class RestoreTableCellRenderer : CXDefaultCellRenderer
	{
        /// <summary>
        /// L_SetText depends on size, files and dirs being the last three indexes, because it tests
        /// CurrColumn &gt;= STN_SIZE_COLNO.
        /// </summary>
        private const int       STN_ERR_COLNO =  0;
        private const int      STN_TYPE_COLNO =  1;
        private const int       STN_GEN_COLNO =  2;
        private const int      STN_TIME_COLNO =  3;
        private const int      STN_SIZE_COLNO =  4;
        private const int     STN_FILES_COLNO =  5;
        private const int      STN_DIRS_COLNO =  6;

		public RestoreTableCellRenderer( Type aReferredType) : base( aReferredType)
		{
			L_Init();
		}

		public override void L_Dispose()
		{
			if( !L_IsDisposed)
			{
				base.L_Dispose();
			}
		}

		private void L_Init()
		{
		}

		public override object Clone()
		{
			// Creates a new renderer for the same referred type, then copies state through
			// CloneContent.
			RestoreTableCellRenderer cpyObj = new RestoreTableCellRenderer( ReferredType);
			CloneContent( cpyObj);
			return cpyObj;
		}

		protected override void CloneContent( CXGenCellRenderer aGenCellRend)
		{
			base.CloneContent( aGenCellRend);

		}

		public override System.Drawing.Size L_PreferredSize
		{
			get
			{
                // The warning column asks for 16×16 only when there is an icon to draw; otherwise
                // it asks for 0×0.
                if( CurrColumn == STN_ERR_COLNO)
                {
                    Size preferredSize = new Size( 0, 0);
                    RestoreTableModel.WarningValue warnValue = (RestoreTableModel.WarningValue) CellValue;
                    if( warnValue != RestoreTableModel.WarningValue.None)
                        preferredSize = new Size( 16, 16);
                    return preferredSize;
                }
                else
                {
                    return base.L_PreferredSize;
                }
			}
		}  

        protected override string  GetToolTipText()
        {
            string          toolTipTxt = null;

            // Shows the exact byte count with the current culture's group separators and no
            // decimals, e.g. 1536 gives "1,536 Bytes" under en-US. Negative sizes fall through to
            // the base tooltip.
            if( CurrColumn == STN_SIZE_COLNO)
            {
                long size = (long) CellValue;
                if( size     >=     0)
                {


                    string bTxt = size.ToString("N00", System.Threading.Thread.CurrentThread.CurrentCulture);                 
                    toolTipTxt = string.Format("{0} Bytes", bTxt);
                }

            }
            else if( CurrColumn == STN_ERR_COLNO)
            {
                RestoreTableModel.WarningValue warnValue = (RestoreTableModel.WarningValue) CellValue;
                string hTopic       = null;
                // Only these three warnings map to help text. None and any other value fall back
                // to the base tooltip.
                switch( warnValue)
                {
                    case RestoreTableModel.WarningValue.BUError:
                        hTopic = "hmsgRestoreDlgBUCorrupted";
                        break;
                    case RestoreTableModel.WarningValue.ProjIDError:
                        hTopic = "hmsgRestoreDlgProjIDErr";
                        break;
                    case RestoreTableModel.WarningValue.ProjNameError:
                        hTopic = "hmsgRestoreDlgProjNameDiff";
                        break;
                }
                if( hTopic != null)
                    toolTipTxt = CXResMan.RM.GetString( hTopic);
            }

            if( toolTipTxt == null)
                toolTipTxt = base.GetToolTipText();

            return toolTipTxt;
        }

		/// <summary>
		/// The size column must hold a boxed long, and the file and dir columns a boxed int, or the
		/// casts throw. A negative value replaces the number: -1 shows "- - -" and any other
		/// negative shows "? ? ?".
		/// </summary>
		public override void L_SetText( object anObj)
		{
			bool		emptyVal = false;
			if( CurrColumn >= STN_SIZE_COLNO)
			{
				/// check if compared value is lesser than zero
				long value = 0;
				if( CurrColumn == STN_SIZE_COLNO)
				{
					value = (long) anObj;
					if( value < 0)	emptyVal = true;
				}
				else
				{
					value = (int) anObj;
					if( value < 0)	emptyVal = true;
				}
                /// set texture of empty values
                if( emptyVal)
                {
                    if( value == -1)
                        this.Text = "- - -";
                    else
                        this.Text = "? ? ?";
                }
			}
			if( !emptyVal)
			{
				switch( CurrColumn)
				{
                    // The warning column shows no text; its icon is drawn in L_PaintContent.
                    case STN_ERR_COLNO:
                        Text = "";
                        break;
					case STN_TIME_COLNO:
                    {
                        DateTime dateTime = (DateTime) anObj;
                        // DateTime.MinValue stands for an unknown time and is shown as "* * *".
                        if( dateTime.Ticks == DateTime.MinValue.Ticks)
                            Text = "* * *";
                        else
						    Text = CXDateTime.FormatDateTimeForCurrCulture( dateTime);
						break;
                    }
					case STN_SIZE_COLNO:
					{
						long bytes = (long) anObj;
						// Examples: 1023 gives "1023 Bytes"; 1536 is 1.5 KB, rounded up to "2 KB";
						// 1048575 is 1023.999 KB, shown as "1024 KB"; 3145728 is 3 MB, shown with
						// the culture's default decimals, e.g. "3.00 MB".
						if( bytes >= 1024)
						{
							double numKB = (double)bytes / 1024;
							if( numKB >= 1024)
							{
								numKB /= 1024;
								string mbTxt = numKB.ToString("F", System.Threading.Thread.CurrentThread.CurrentCulture);
								Text = string.Format("{0} MB", mbTxt);
							}
							else
							{
								string kbTxt = ((int) Math.Ceiling(numKB)).ToString();
								Text = string.Format("{0} KB", kbTxt);
							}
						}
						else
						{
							Text = string.Format("{0} Bytes", bytes);
						}
						break;
					}
					default:
						base.L_SetText( anObj);
						break;
				}
			}
		}

		public override void L_Prepare( CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell)
		{
			base.L_Prepare( aTableView, aRowIndex, aColumnIndex, isHotCell);
            // The generation and count columns are centered; every other column is left-aligned.
            if(    (aColumnIndex == STN_GEN_COLNO) 
                || (aColumnIndex == STN_FILES_COLNO)
                || (aColumnIndex == STN_DIRS_COLNO))
			{
				HorizAlign = StringAlignment.Center;
			}
			else
			{
				HorizAlign = StringAlignment.Near;
			}
		}


		protected override void L_PaintContent( Graphics aGrfx, Rectangle aRect)
		{
			// The base content is painted first, so the icon is drawn on top, unscaled, at the
			// cell's top-left corner.
			base.L_PaintContent( aGrfx, aRect);

            if( CurrColumn == STN_ERR_COLNO)
            {
                RestoreTableModel.WarningValue warnValue = (RestoreTableModel.WarningValue) CellValue;
                Image warnImg = null;
                switch( warnValue)
                {
                    case RestoreTableModel.WarningValue.BUError:
                        warnImg = CXSystemDesign.GetStandardSizeImage( "imIcoError#it#");
                        break;
                    case RestoreTableModel.WarningValue.ProjIDError:
                    // Project ID and project name mismatches share the warning icon, while a
                    // corrupted backup gets the error icon.
                    case RestoreTableModel.WarningValue.ProjNameError:
                        warnImg = CXSystemDesign.GetStandardSizeImage( "imIcoWarning#it#");
                        break;
                }
                if( warnImg != null)
                    CXImageUtil.DrawUnscaledImage( aGrfx, warnImg, aRect.Left, aRect.Top);
            }
		}

    }
}
