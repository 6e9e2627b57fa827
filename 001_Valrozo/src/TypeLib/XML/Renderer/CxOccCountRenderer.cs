/*
 * Shows occurrence-count cells with a combo edit button and replaces the literal value "unbounded"
 * with the text from XMLSchema.MaxOccUnboundedTransl. Every other value goes through the base text
 * handling unchanged.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;

using Valrozo.CYREZA.Ctls.Table.UI.Renderer;

using Valrozo.TypeLib.XML.Resolve;

namespace Valrozo.TypeLib.XML.Renderer
{
	/// <summary>
	/// Renders occurrence counts; shows the translated text for "unbounded".
	/// </summary>
	public class CxOccCountRenderer : DefaultRenderer
	{
		public CxOccCountRenderer( Type aReferredType ) : base( aReferredType )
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
			CxOccCountRenderer rend = new CxOccCountRenderer( ReferredType );

			CloneContent( rend );

			return rend;
		}

		protected override void CloneContent( CXGenCellRenderer  aGenCellRend )
		{
			base.CloneContent( aGenCellRend );
		}

		#endregion

		protected override EditButtonType GetButtonType()
		{
			return EditButtonType.Combo ;
		}

		public override void L_SetText( object aValue )
		{
			// Equals compares the object against a string, so only the exact lowercase string
			// "unbounded" is replaced; numbers and other casings fall through to the base text.
			if( aValue != null && aValue.Equals( "unbounded" ) )
			{
				Text = XMLSchema.MaxOccUnboundedTransl;
			}
			else
			{
				base.L_SetText( aValue );
			}
		}



	}
}
