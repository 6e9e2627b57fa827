using System;
using System.Drawing;
using System.Windows.Forms;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Theme;
using Valrozo.TypeLib;

namespace Valrozo.Ctls.Property
{

	/// <summary>
	/// Property grid name cell: text centred vertically, a 2-pixel strip on the right holding a
	/// separator line, and no focus marker.
	/// </summary>
	public class PropertyNameCellRenderer
		: CXDefaultCellRenderer
	{
		public PropertyNameCellRenderer(Type aReferredType):
			base(aReferredType)
		{
			L_Init();
		}//PropertyNameCellRenderer


		#region Dispose Support
		//==================================================================
		// 
		// Enforced Dispose implementation pattern
		//
		//==================================================================
		
		/// <summary>
		/// Releases the resources of this object in a way consistent
		/// with the enforced dispose pattern.
		/// Note: call Dispose() to destroy the object.
		/// </summary>
		public override void L_Dispose()
		{
			if (!L_IsDisposed)
			{
				base.L_Dispose();
			}//if

		}//L_Dispose()



		/// <summary>
		/// Cleans up the unmanaged resources of this object.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
			}//if
			base.Dispose(disposing);
		}//Dispose()

		#endregion


		//=============================
		//=== Construction stuff    ===
		//=============================


		private void L_Init()
		{
            this.VerticAlign=StringAlignment.Center; 
		}//L_Init()


		public override object Clone()	
		{
			PropertyNameCellRenderer clone = new PropertyNameCellRenderer(this.ReferredType);
			CloneContent(clone);
			return clone;
		}//Clone()

		protected override void CloneContent(CXGenCellRenderer aGenCellRend)
		{
			base.CloneContent(aGenCellRend);

		}//CloneContent()

		//=============================
		//=== Interface stuff       ===
		//=============================

		public override Size L_PreferredSize
		{
			get 
			{
				Size prefsize = base.L_PreferredSize;
				// This 2 pixels matches the width taken from the client rectangle and the line
				// drawn at Right-2.
				prefsize.Width +=  2;
				return prefsize;
			}//get
		}//L_PreferredSize

		protected override Rectangle GetClientRectangle()
		{
			Rectangle rect = base.GetClientRectangle ();
			rect.Width -= 2;
			return rect;
		}//GetClientRectangle


		public override void L_SetText(object anObj)
		{
			object propName = anObj;
			if (anObj != null)
			{
				// Member names can carry a sort prefix. It is removed so that only the property
				// name is displayed.
				propName = GenMemberSpec.RemoveSortPrefix(anObj.ToString());
			}//if

			base.L_SetText(propName);

		}//L_SetText()

		//============================
		//=== Painting stuff       === 
		//============================

		public override void L_Prepare(CXTableView aTableView,
			int aRowIndex, int aColumnIndex, bool isHotCell)
		{
			base.L_Prepare(aTableView,aRowIndex,aColumnIndex,isHotCell);
			this.BackColor=CXUITheme.Colors.SuppWindow.Value;
			this.ForeColor=CXUITheme.Colors.SuppWinTextNormal;
			// The text brush is set to the theme colour after the base prepare.
			L_TextBrush.Color = this.ForeColor;

		}//L_Prepare()


		/// <summary>
		/// Left empty on purpose so name cells never draw a marker or focus rectangle.
		/// </summary>
		protected override void PaintMarkerOrFocusRect(Graphics aGrfx, Rectangle aRect)
		{

		}//PaintMarkerOrFocusRect


		protected virtual void PaintPropNameBackground(PaintEventArgs pea)
		{
			// Vertical separator drawn 2 pixels in from the right edge of the clip rectangle,
			// inside the width reserved by GetClientRectangle.
			pea.Graphics.DrawLine(CXUITheme.Pens.SuppWinDimmedText,
				pea.ClipRectangle.Right-2,pea.ClipRectangle.Top,
				pea.ClipRectangle.Right-2,pea.ClipRectangle.Bottom);

		}//PaintPropNameBackground

		protected override void OnPaintBackground(PaintEventArgs pea)
		{
			base.OnPaintBackground (pea);
			//now do special painting
			this.PaintPropNameBackground (pea);
		}//OnPaintBackground


		

	}//class PropertyNameCellRenderer

}//namespace
