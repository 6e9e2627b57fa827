/*
 * Provides a toolbar combo box for the text size in points, with fixed sizes from 8 to 72 as well
 * as typed values, and applies the size to the active simple text edit page. Picking from the list
 * applies the size at once and returns focus to the page. A typed value is applied on Return or on
 * focus loss; if it is not a positive number, it is replaced by the size of the current selection.
 * perform does nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using Valrozo.Ctls.TWin;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Theme;
using Valrozo.Ctls.DesPage.Cmd;


namespace Valrozo.Ctls.DesPage.Edit.Text.Cmd
{
	/// <summary>Dieses Kommando kümmert sich sich um die Änderung der Zeichengröße eines Textes.</summary>
	public class FontSizeCmd: ExpandedDesWinCmd
	{
		/// <summary>Konstruktor mit einem Designfenster als Parameter.</summary>
		/// <param name="aDesWin">das Designfenster</param>
		public FontSizeCmd(Design aDesWin):base(aDesWin)
		{
			L_Init();
		}

		/// <summary>Interne Freigabe.</summary>
		public override void L_Dispose()
		{
			// Detaches the four handlers that InitToolStripItem attached, before the base
			// disposal.
			if (!L_IsDisposed)
			{
				if (ToolStripItem != null)
				{
					ToolStripComboBox comboBox = TSComboBox;
					if (comboBox!=null)
					{
						comboBox.SelectedIndexChanged -= new EventHandler(OnSelectedIndexChanged_tsItem);
						comboBox.KeyDown -= new KeyEventHandler(OnKeyDown_tsItem);
						comboBox.DropDownClosed -= new EventHandler(OnDropDownClosed_tsItem);
						comboBox.LostFocus -= new EventHandler(OnLostFocus_tsItem);
					}
				}
				
				base.L_Dispose();
			}
		}

		/// <summary>Initialisierung der Variablen und des UI-Input-Handlings</summary>
		private void L_Init()
		{
			Name = "cmdDPTxtFmtFontSize";
			Text = "10";
			ShortDesc = CXResMan.RM.GetString("cmdDPTxtFontSizeTTTxt");

			InitToolStripItem();
		}

		/// <summary>
		/// Initialisiert die gewünschte STN-Toolstrip-Komponente vollständig (Funktion, Inhaltsdaten, Eventhandling,...).
		/// </summary>
		private void InitToolStripItem()
		{
			string tsItemName = "ts_" + Name;
			ToolStripComboBox toolStripComboBox = new ToolStripComboBox(tsItemName);
			// There are sixteen fixed sizes; with MaxDropDownItems set to 12, the list shows at
			// most twelve rows and scrolls for the rest.
			toolStripComboBox.Items.AddRange(new object[] {
															  "8",
															  "9",
															  "10",
															  "11",
															  "12",
															  "14",
															  "16",
															  "18",
															  "20",
															  "22",
															  "24",
															  "26",
															  "28",
															  "36",
															  "48",
															  "72"});
			
			//-------------------------------------------------------------------------------------------------
			toolStripComboBox.Margin = new Padding(1, 1, 1, 1);
			toolStripComboBox.Size = new Size(60, 21);
			toolStripComboBox.IntegralHeight = false;
			toolStripComboBox.MaxDropDownItems = 12;
			toolStripComboBox.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged_tsItem);
			toolStripComboBox.KeyDown += new KeyEventHandler(OnKeyDown_tsItem);
			toolStripComboBox.DropDownClosed += new EventHandler(OnDropDownClosed_tsItem);
			toolStripComboBox.LostFocus += new EventHandler(OnLostFocus_tsItem);
			
			SetToolStripItem(toolStripComboBox);
			SetUIColors();
		}


		/// <summary>Diese Method kümmert sich um die Einstellung aller UI-Farben.</summary>
		protected override void SetUIColors()
		{
			ToolStripItem toolStripItem = ToolStripItem;
			if (toolStripItem!=null)
			{
				toolStripItem.BackColor = CXUITheme.Colors.TextEditGen.Value;
				toolStripItem.ForeColor = CXUITheme.Colors.TextEditGenText.Value;
			}
		}

		#region Member

		/// <summary>Liefert die aktuell eingestellte Schriftgroesse in Punktangaben.</summary>
		public float FontSize
		{
			get { return GetCurrentFontSize(); }
			set { SetCurrentFontSize(value); }
		}

		#endregion


		#region Operation

		/// <summary>Die Änderung der Schriftgröße erfolgt über die Ereignisse der ComboBox.</summary>
		public override void perform()
		{
		}

		#endregion


		
		#region Member

		internal ToolStripComboBox TSComboBox
		{
			get { return ToolStripItem as ToolStripComboBox; }
		}

		#endregion

		
		#region Operation

		// Die Methode liefert die aktuelle eingestellte Schriftgroesse in Punktangaben.
		private float GetCurrentFontSize()
		{
			// float.TryParse uses the current culture and leaves fValue at 0 when the text does
			// not parse, so "" or "abc" give 0 while "12" gives 12.
			float fValue = 0;

			ToolStripComboBox comboBox = TSComboBox;
			if (comboBox!=null)
				float.TryParse(comboBox.Text, out fValue);

			return fValue;
		}

		// Die Methode setzt die aktuelle eingestellte Schriftgroesse in Punktangaben.
		private void SetCurrentFontSize(float aSize)
		{
			ToolStripComboBox comboBox = TSComboBox;
			if (comboBox!=null)
			{
				// Zero, which SetCheckedFontSize passes when there is no selection font, and 13
				// both empty the box; any other value is shown with the current culture's float
				// formatting.
				if (aSize==0 || aSize==13)
					comboBox.Text = "";
				else 
					comboBox.Text = aSize.ToString();
			}
		}
		
		// Methode zur Abarbeitung des mit "Return" bzw. "Focus verlassen" eingegebenen Werts.
		private void SetCheckedFontSize(bool setFocusToTextEditCtl)
		{
			SimpleTextEditPage desPage = DesignWindow.ActiveDesPage as SimpleTextEditPage;
			if (desPage!=null)
			{
				float fSize = GetCurrentFontSize();
				// Only positive sizes are applied; for example, "-4" or unparsable text fall back
				// to the selection font's Size, or to an empty box when the page has no selection
				// font.
				if (fSize > 0)
				{
					desPage.SetSelectionFontSize(fSize);
					// Focus returns to the page only for Return, not on focus loss.
					if (setFocusToTextEditCtl) desPage.setInnerFocus();
				}
				else
				{
					Font font = desPage.GetCurrentSelectionFont();
					if (font!=null)	SetCurrentFontSize(font.Size);
					else SetCurrentFontSize(0);
				}
			}
		}

		#endregion

		#region EventHandling

		private void OnSelectedIndexChanged_tsItem(Object sender, EventArgs e)
		{
			// Applies the picked size at once and moves focus back into the page.
			SimpleTextEditPage desPage = DesignWindow.ActiveDesPage as SimpleTextEditPage;
			if (desPage!=null)
			{
				desPage.SetSelectionFontSize(GetCurrentFontSize());
				desPage.setInnerFocus();
			}
		}

		private void OnKeyDown_tsItem(Object sender, KeyEventArgs e)
		{
			if (e.KeyCode==Keys.Return)
			{
				// After the size is checked, suppressing the key press stops the combo from
				// processing Return any further.
				e.SuppressKeyPress = true;
				SetCheckedFontSize(true);
			}
		}

		private void OnLostFocus_tsItem(Object sender, EventArgs e)
		{
			SetCheckedFontSize(false);

			// The sender is invalidated so it repaints after the check, which may have changed its
			// text.
			ToolStripItem item = sender as ToolStripItem;
			if (item!=null) item.Invalidate();
		}

		private void OnDropDownClosed_tsItem(Object sender, EventArgs e)
		{
			SimpleTextEditPage desPage = DesignWindow.ActiveDesPage as SimpleTextEditPage;
			// Closing the list only returns focus; the value itself is applied by the selection
			// change.
			if (desPage != null) desPage.setInnerFocus();
		}

		#endregion
	}
}
