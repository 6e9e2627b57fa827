/*
 * Renders the header cells of a calendar table. The first column may show a calendar-week
 * abbreviation, and each other column shows a weekday abbreviation shifted by the configured first
 * day of the week. Both texts come from static fields filled once by the first instance and shared
 * by all instances. Each cell also gets a bottom rule line.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA.Utils;

#pragma warning disable 1591

namespace Valrozo.CYREZA.Ctls.Calendar
{
	public class CXCalTblHdrRenderer : Table.UI.Renderer.CXDefaultCellRenderer
	{
		private static string		sm_calWeekAbbr = null;
		private static string[]		sm_weekDayAbbrs = null;
		
		public CXCalTblHdrRenderer( Type aReferredType) : base( aReferredType)
		{
			L_Init();
			
		}

		public override void L_Dispose()
		{
			if ( !L_IsDisposed)
			{
				base.L_Dispose();
			}
		}
		
		protected override void Dispose( bool disposing)
		{
			if ( disposing)
			{
				
			}                        
            base.Dispose( disposing);
		}
		
		private void	L_Init()
		{
			// The cache is filled only when the first instance is constructed, so later instances
			// reuse the same week abbreviation and day-name array.
			if ( sm_calWeekAbbr == null)
      			{
					sm_calWeekAbbr = CXResMan.RTM.GetString( "ctlCalCWeekAbbr");
					sm_weekDayAbbrs = CXDateTime.AbbrDayNames;
				}
         
				VerticAlign = StringAlignment.Center;
				HorizAlign = StringAlignment.Center;              
			}
			
			public override object	Clone()
			{
				// The new instance runs L_Init again to reset its alignment, and CloneContent then
				// copies the base settings.
				CXCalTblHdrRenderer newRend = new CXCalTblHdrRenderer( ReferredType);
				CloneContent( newRend);
				
				return newRend;
			}
			
			protected override void	CloneContent( Table.UI.Renderer.CXGenCellRenderer aGenCellRend)
			{
				base.CloneContent( aGenCellRend);
			}
			
			public override void	L_Prepare(Table.UI.CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell)
			{
				base.L_Prepare( aTableView, aRowIndex, aColumnIndex, isHotCell);
				// Column 0 holds the week number, so its text is set only when calendar weeks are
				// shown.
				if ( aColumnIndex == 0)
				{
					if ( CXDateTime.ShowCalendarWeek)
						L_SetText( sm_calWeekAbbr);
				}
				else
				{
					// This rotates the day names by the first day of the week. For example, with 7
					// names and a first day of 1, column 7 gives 7-1+1=7, which wraps to 0.
					int dow = aColumnIndex - 1 + (int)CXDateTime.FirstDayOfWeek;
					// A single subtraction wraps the index only while it stays below twice the
					// number of names.
					if (!(dow<sm_weekDayAbbrs.Length)) dow -= sm_weekDayAbbrs.Length;
					L_SetText(sm_weekDayAbbrs[dow]);
				}
			}
			
			protected override void OnPaintBackground( PaintEventArgs pea)
			{
				base.OnPaintBackground( pea);
				// Column 0 gets no rule line when calendar weeks are hidden, which matches its
				// empty text.
				if ( CurrColumn != 0 || CXDateTime.ShowCalendarWeek)
				{
					pea.Graphics.DrawLine( Theme.CXUITheme.Pens.ToolWinMinText, pea.ClipRectangle.Left, pea.ClipRectangle.Bottom - 1,
						pea.ClipRectangle.Right, pea.ClipRectangle.Bottom - 1 );
				}
			}
		}
	}
	
	#pragma warning restore 1591
