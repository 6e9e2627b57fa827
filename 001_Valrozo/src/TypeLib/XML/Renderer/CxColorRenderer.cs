/*
 * Draws a colour cell as a small filled swatch followed by the cell text, with a combo edit
 * button. The preferred width grows by 26 pixels and the client rectangle is shifted right by the
 * same 26, which frees a strip on the left. L_PaintContent lets the base draw first, then resolves
 * the text with CXColorUtil.GetCxColor and paints the swatch in that strip.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms.Design;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.TypeLib.XML.Renderer
{
	/// <summary>
	/// Renders the colour text with a colour swatch in front of it.
	/// </summary>
	public class CxColorRenderer : DefaultRenderer
	{
		public CxColorRenderer( Type aReferredType ) : base( aReferredType )
		{
			L_Init();
		}
	
		public override void L_Dispose()
		{
			if( ! L_IsDisposed )
			{
				base.L_Dispose();
			}
		}
		
		private void L_Init()
		{
		}

		#region Clone

		public override object Clone()
		{
			CxColorRenderer rend = new CxColorRenderer( ReferredType );

			CloneContent( rend );

			return rend;
		}

		protected override void CloneContent( CXGenCellRenderer  aGenCellRend )
		{
			base.CloneContent( aGenCellRend );
		}

		#endregion

		#region L_PreferredSize, GetClientRectangle, GetButtonType & L_PaintContent

		public override System.Drawing.Size L_PreferredSize
		{
			get
			{
				Size prefSize = base.L_PreferredSize;
				// The 2 + 20 + 4 = 26 extra pixels match the 20 + 6 that GetClientRectangle cuts
				// off, so the text keeps its full width beside the swatch.
				prefSize.Width += ( 2 + 20 + 4 );
				return prefSize ;
			}
		}

		protected override Rectangle GetClientRectangle()
		{
			Rectangle rect = base.GetClientRectangle();
			int colWid = 20 + 6;
			rect.Width -= colWid;
			rect.Offset( colWid, 0 );
			return rect;
		}

		protected override EditButtonType GetButtonType()
		{
			return EditButtonType.Combo ;
		}

		protected override void L_PaintContent( Graphics aGrfx, Rectangle aRect )
		{
			base.L_PaintContent( aGrfx, aRect );

			if( CellValue != null )
			{
				string cVal = (string)CellValue;
				if( cVal != null && cVal.Length > 0 )
				{
					// The swatch sits 25 pixels left of aRect and is 20 wide, leaving a 5-pixel
					// gap before the text; for aRect.Left = 30 it spans x 5 to 25.
					Rectangle rectCol = new Rectangle( aRect.Left - 20 - 1 - 4, aRect.Top + 1
																, 20, aRect.Height - 2 - 1);

					Color col = CXColorUtil.GetCxColor( cVal );
					if( ! col.IsEmpty )
					{
						using( SolidBrush sb = new SolidBrush( col ) )
						{
							aGrfx.FillRectangle( sb, rectCol );
						}
						aGrfx.DrawRectangle( CXUITheme.Pens.ControlDark, rectCol );
					}
					else
					{
						// A colour that could not be resolved is shown as a dashed outline without
						// fill.
						using( Pen pen = new Pen( CXUITheme.Colors.ControlDark.Value ) )
						{
							pen.DashStyle = DashStyle.Dash;
							aGrfx.DrawRectangle( pen, rectCol );
						}
					}
				}
			}
		}//L_PaintContent

		#endregion

	}//class CxColorRenderer
}//namespace Valrozo.TypeLib.XML.Renderer
