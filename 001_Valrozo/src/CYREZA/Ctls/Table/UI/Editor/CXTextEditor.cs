/*
 * A table cell editor that edits values as text in a borderless TextBox, which it installs as the
 * editing control. Values are shown through ToString, read back as the raw text, and compared with
 * the text captured by StoreOldCellValue to report pending changes. Enter ends editing through
 * StopEditing and Escape abandons it through CancelEditing, and both keys are marked handled.
 * L_Prepare switches the box to multiline when the table view says the cell is multiline. When the
 * editor is shown, the caret is placed according to the start argument.
 */
using System;
using System.Windows.Forms;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.CYREZA.Ctls.Table.UI.Editor
{
	public class CXTextEditor : CXGenCellEditor
	{
		private System.ComponentModel.IContainer components = null;

		private string m_oldCellValue;
		private bool m_hasAdvancedCtxMenu;
		
		public CXTextEditor (Type aReferredType)
			: base (aReferredType)
		{
			L_Init ();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null ) { components.Dispose(); }
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// The KeyPress handler is detached first, so the text box stops calling into this editor
		/// once cleanup has begun.
		/// </summary>
		override public void L_Dispose ()
		{
			if (! L_IsDisposed)
			{
				if (EditingControl != null)
				{
					EditingControl.KeyPress -= new KeyPressEventHandler (this.OnKey_TextControl);
				}
				
				base.L_Dispose ();
				
				m_oldCellValue = null;
			}
		}

		/// <summary>
		/// Turning AutoSize off lets the box's height be set freely instead of following the font.
		/// </summary>
		private void L_Init ()
		{
			components = new System.ComponentModel.Container ();
			
			TextBox txtCtrl = new TextBox ();
			txtCtrl.BorderStyle = BorderStyle.None;
			txtCtrl.AutoSize = false;
			txtCtrl.KeyPress += new KeyPressEventHandler (this.OnKey_TextControl);
			EditingControl = txtCtrl;
			
			m_oldCellValue = null;
			m_hasAdvancedCtxMenu = false;
		}

		public override bool HasAdvancedContextMenu
		{
			get {return m_hasAdvancedCtxMenu;}
		}

		public void SetAdvancedCtxMenu (bool aVal)
		{
			m_hasAdvancedCtxMenu = aVal;
		}

		public override object GetCellValue ()
		{
			return EditingControl.Text;
		}

		/// <summary>
		/// A null value shows as an empty box.
		/// </summary>
		protected override void SetCellValue (object aValue)
		{
			if (aValue == null) EditingControl.Text = "";
			else EditingControl.Text = aValue.ToString();
		}

		protected override void StoreOldCellValue ()
		{
			m_oldCellValue = EditingControl.Text;
		}

		override public bool L_Visible
		{
			get {return base.L_Visible;}
			// When the editor is shown and the start argument carries an init string, the caret
			// lands just behind that string, e.g. at position 1 after a one-character string.
			// Without an init string, the whole text is selected.
			set
				{
					this.Visible = value;
					
					if (this.Visible)
					{
						if (StartArgument != null
							&& StartArgument.InitString != null)
						{
							// cursor right behind the init string ...
							L_TextControl.SelectionStart = StartArgument.InitString.Length;
						}
						else
						{
							L_TextControl.SelectAll ();
						}
					}
				}
		}

		override public bool PerformsRealEditing
		{
			get {return true;}
		}

		/// <summary>
		/// Compares the current text with the stored value. With stored "abc" and text "abc" there
		/// are no changes; if nothing was stored, any non-null text counts as changed.
		/// </summary>
		override public bool HasPendingChanges
		{
			get
			{
				if (EditingControl.Text == null)
				{
					return (m_oldCellValue != null);
				}
				else
				{
					return !EditingControl.Text.Equals (m_oldCellValue);
				}
			}
		}

		protected bool MultiLine
		{
			get {return L_TextControl.Multiline;}
			set {L_TextControl.Multiline = value;}
		}

		/// <summary>
		/// Multiline mode is decided per cell, after the base preparation has run.
		/// </summary>
		public override void L_Prepare (CXTableView aTableView, int aRowIndex, int aColumnIndex, CXEditingStartArgument aStartArg)
		{
			base.L_Prepare (aTableView, aRowIndex, aColumnIndex, aStartArg);

			MultiLine = TableView.IsCellMultiLine (CurrRow, CurrColumn);
		}
		
		private TextBox L_TextControl
		{
			get {return (TextBox) EditingControl;}
		}

		/// <summary>
		/// Key chars 13 and 27 are Enter and Escape; marking them handled keeps the TextBox from
		/// processing them itself.
		/// </summary>
		private void OnKey_TextControl (object sender, KeyPressEventArgs ke)
		{
			if (ke.KeyChar == 13)
			{
				ke.Handled = true;
				StopEditing ();
			}
			if (ke.KeyChar == 27)
			{
				ke.Handled = true;
				CancelEditing ();
			}
	}
}
}
