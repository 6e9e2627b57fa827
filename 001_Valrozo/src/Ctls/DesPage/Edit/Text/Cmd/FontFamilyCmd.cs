/*
 * Provides a toolbar combo box that lists every system font and applies the chosen family to the
 * active simple text edit page. Each entry is drawn as the font name followed by a sample text in
 * that font. Construction measures one size per font before the items are added, then wires
 * selection, the Return key, focus loss and drop-down closing to the page. perform does nothing;
 * all work runs through the combo events, and the base class's theme handler re-runs SetUIColors.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Collections.Generic;

using Valrozo.Ctls.TWin;
using Valrozo.Ctls.DesPage.Cmd;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Theme;


namespace Valrozo.Ctls.DesPage.Edit.Text.Cmd
{
	/// <summary>Dieses Kommando kümmert sich sich um die Änderung der Buchstabentype eines Textes.</summary>
	public class FontFamilyCmd: ExpandedDesWinCmd
	{
		#region Private Konstanten

		/// <summary>
		/// These are the pixels of padding added on each side of measured text, horizontally and
		/// vertically, and the points by which the sample font exceeds the application font.
		/// </summary>
		private const int STN_HOR_CORR = 6;
		private const int STN_VER_CORR = 2;
		private const int STN_SAMPLEFONT_DELTA = 3;

		#endregion

		
		#region Private Variablen

		private string m_sampleText;
		/// <summary>
		/// These hold the left offset of the sample column (the widest padded font name) and the
		/// widest padded sample text; both only grow, during InitPrefSizes.
		/// </summary>
		private int m_sampleLeftPos = 0;
		private int m_maxWidthSampleText = 0;

		/// <summary>
		/// Holds one item size per system font, in the same order as the combo items, and is read
		/// by index in the MeasureItem handler.
		/// </summary>
		private List<Size> m_prefSizes;

		#endregion



		/// <summary>Konstruktor mit einem Designfenster als Parameter.</summary>
		/// <param name="aDesWin">das Designfenster</param>
		public FontFamilyCmd(Design aDesWin):base(aDesWin)
		{
			L_Init();
		}

		/// <summary>Interne Freigabe.</summary>
		public override void L_Dispose()
		{
			// Removes the same handler methods that InitToolStripItem attached, then releases the
			// size list and calls the base disposal.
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

						comboBox.ComboBox.MeasureItem -= new MeasureItemEventHandler(OnMeasureItem_tsItemCbx);
						comboBox.ComboBox.DrawItem -= new DrawItemEventHandler(OnDrawItem_tsItemCbx);
					}
				}

				if (m_prefSizes!=null)
				{
					m_prefSizes.Clear();
					m_prefSizes = null;
				}

				base.L_Dispose();
			}
		}

		/// <summary>Initialisierung der Variablen und des UI-Input-Handlings</summary>
		private void L_Init()
		{
			Name = "cmdDPTxtFmtFont";
			Text = "Arial";
			ShortDesc = CXResMan.RM.GetString("cmdDPTxtFontTTTxt");
			m_sampleText = CXResMan.RM.GetString("cmdEdFontSampleText");

			InitToolStripItem();
		}

		/// <summary>
		/// Initialisiert die gewünschte STN-Toolstrip-Komponente vollständig (Funktion, Inhaltsdaten, Eventhandling,...).
		/// </summary>
		private void InitToolStripItem()
		{
			string tsItemName = "ts_" + Name;
			ToolStripComboBox toolStripComboBox = new ToolStripComboBox(tsItemName);
			toolStripComboBox.AutoCompleteMode = AutoCompleteMode.Append;
			toolStripComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
			toolStripComboBox.Margin = new Padding(1, 1, 1, 1);
			toolStripComboBox.DropDownWidth = 260;
			toolStripComboBox.MaxDropDownItems = 15;
			toolStripComboBox.Size = new Size(160, 21);
			toolStripComboBox.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged_tsItem);
			toolStripComboBox.KeyDown += new KeyEventHandler(OnKeyDown_tsItem);
			toolStripComboBox.DropDownClosed += new EventHandler(OnDropDownClosed_tsItem);
			toolStripComboBox.LostFocus += new EventHandler(OnLostFocus_tsItem);

			// Variable owner drawing makes the combo raise MeasureItem and DrawItem for each item,
			// so every row can have its own height.
			toolStripComboBox.ComboBox.DrawMode = DrawMode.OwnerDrawVariable;
			toolStripComboBox.ComboBox.MeasureItem += new MeasureItemEventHandler(OnMeasureItem_tsItemCbx);
			toolStripComboBox.ComboBox.DrawItem += new DrawItemEventHandler(OnDrawItem_tsItemCbx);
			
			//-------------------------------------------------------------------------------------------------
			//	!!	Wichtig: erst die "PreferredSizes" initialisieren, danach die Schriftenliste in die ComboBox einfügen.
			InitPrefSizes();

			// Items are added in FullSystemFonts order, which is also the order of m_prefSizes, so
			// item index i maps to size i.
			InitFontNameList(toolStripComboBox);

			// Example: a 92 pixel name column, a 162 pixel widest sample and a 17 pixel scroll bar
			// give a drop-down width of 271, replacing the earlier 260.
			toolStripComboBox.DropDownWidth = m_sampleLeftPos + m_maxWidthSampleText + SystemInformation.VerticalScrollBarWidth;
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

		// Die Methode fügt die Liste der System-Schriftarten in die ComboBox ein.
		private void InitFontNameList(ToolStripComboBox aTSCbx)
		{
			aTSCbx.Items.AddRange(CXEnvironment.FullSystemFonts.ToArray());
		}


		private void InitPrefSizes()
		{
			// Vorhandene Sample-Tabelle im DropDown aufbauen
			m_prefSizes = new List<Size>(CXEnvironment.FullSystemFonts.Count);

			// Standardfont des Programms als Basis für die Texteingabe verwenden
			Font font = CXWinApplication.CurrentApplication.StartWindow.Font;

			// The bitmap only supplies a Graphics object for measuring; nothing is drawn into it.
			using (Bitmap b = new Bitmap(2000, 200))
			{
				using (Graphics g = Graphics.FromImage(b))
				{
					using (StringFormat sFormat = new StringFormat(StringFormat.GenericTypographic))
					{
						SizeF stdSizeF, bigSizeF;
						Int32 rCVal, lCVal;

						// For each font, the row width is the padded name width plus the padded
						// sample width, and the row height is the larger of the two padded
						// heights.
						foreach (string itemValue in CXEnvironment.FullSystemFonts)
						{
							// Standard-Größe testen
							stdSizeF = g.MeasureString(itemValue, font, 1000, sFormat);

							// Example: a name measuring 80 by 15 gives a height of 19 and a width
							// of 92; a sample measuring 150 by 22 then raises the height to 26 and
							// the width to 242.
							rCVal = (int)(stdSizeF.Height + STN_VER_CORR * 2);
							lCVal = (int)(stdSizeF.Width + STN_HOR_CORR * 2);
							// The sample column starts after the widest padded name of all fonts,
							// so the samples line up in one column.
							m_sampleLeftPos = Math.Max(m_sampleLeftPos, lCVal);  // Hilfswert setzen

							// Beispieltext in der jeweiligen Schriftart messen
							using (Font crntFont = CXFonts.GetFont(itemValue, font.SizeInPoints + STN_SAMPLEFONT_DELTA))
							{
								bigSizeF = g.MeasureString(m_sampleText, crntFont, 1000, sFormat);
								rCVal = Math.Max(rCVal, (int)(bigSizeF.Height + STN_VER_CORR * 2));
								lCVal += (int)(bigSizeF.Width + STN_HOR_CORR * 2);
								m_maxWidthSampleText = Math.Max(m_maxWidthSampleText, (int)(bigSizeF.Width + STN_HOR_CORR * 2));
							}

							// Anlegen der Groesse zu diesem Listeneintrag
							m_prefSizes.Add(new Size(lCVal, rCVal));
						}
					}
				}
			}
		}

		#region Member

		/// <summary>Liefert die gewählte Schriftart.</summary>
		public FontFamily FontFamily
		{
			get { return GetCurrentFontFamily(); }
			set { SetCurrentFontFamily(value); }
		}
		#endregion


		#region Operation

		/// <summary>Dieses Kommando kümmert sich um die Änderung der aktuellen Zeichenschriftart in der Textbox bzw. der Auswahl.</summary>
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

		// Die Methode liefert die aktuell eingegebene Schriftart.
		private FontFamily GetCurrentFontFamily()
		{
			FontFamily fontFamily = null;

			ToolStripComboBox comboBox = TSComboBox;
			if (comboBox!=null)
			{
				// The FontFamily constructor throws for a name that is not an installed family;
				// the empty catch turns any failure into a null result.
				try { fontFamily = new FontFamily(comboBox.Text); }
				catch { }
			}

			return fontFamily;
		}

		// Die Methode setzt die Schriftart der Bildschirmanzeige anhand des Parameters.
		private void SetCurrentFontFamily(FontFamily aFontFamily)
		{
			ToolStripComboBox comboBox = TSComboBox;
			if (comboBox!=null)
			{
				if (aFontFamily==null)
					comboBox.Text = "";
				else 
					comboBox.Text = aFontFamily.Name;
			}
		}

		// Methode zur Abarbeitung des mit "Return" bzw. "Focus verlassen" eingegebenen Werts.
		private void SetCheckedFontFamily(bool setFocusToTextEditCtl)
		{
			SimpleTextEditPage desPage = DesignWindow.ActiveDesPage as SimpleTextEditPage;
			if (desPage!=null)
			{
				FontFamily fontFamily = GetCurrentFontFamily();
				if (fontFamily!=null)
				{
					desPage.SetSelectionFontFamily(fontFamily);
					if (setFocusToTextEditCtl) desPage.setInnerFocus();
				}
				else
				{
					// An unknown typed name is not applied; instead the box is reset to the family
					// of the current selection, or emptied when there is no selection font.
					Font currFont = desPage.GetCurrentSelectionFont();
					if (currFont!=null) SetCurrentFontFamily(currFont.FontFamily);
					else SetCurrentFontFamily(null);
				}
			}
		}

		#endregion

		#region EventHandling

		private void OnSelectedIndexChanged_tsItem(Object sender, EventArgs e)
		{
			SimpleTextEditPage desPage = DesignWindow.ActiveDesPage as SimpleTextEditPage;
			if (desPage!=null)
				desPage.SetSelectionFontFamily(GetCurrentFontFamily());
		}

		private void OnKeyDown_tsItem(Object sender, KeyEventArgs e)
		{
			// Return applies the checked value and moves focus back to the text page; suppressing
			// the key press stops the combo from processing Return any further.
			if (e.KeyCode==Keys.Return)
			{
				e.SuppressKeyPress = true;
				SetCheckedFontFamily(true);
			}
		}

		private void OnLostFocus_tsItem(Object sender, EventArgs e)
		{
			SetCheckedFontFamily(false);
		}

		private void OnDropDownClosed_tsItem(Object sender, EventArgs e)
		{
			SimpleTextEditPage desPage = DesignWindow.ActiveDesPage as SimpleTextEditPage;
			if (desPage!=null)
			{
				ToolStripComboBox comboBox = TSComboBox;
				// Copies the selected item into the text, so the box shows the chosen name before
				// focus returns to the page.
				if (comboBox!=null && comboBox.SelectedItem!=null)
					comboBox.Text = comboBox.SelectedItem.ToString();

				desPage.setInnerFocus();
			}
		}

		private void OnMeasureItem_tsItemCbx(Object sender, MeasureItemEventArgs e)
		{
			// An index of -1 means there is no item; otherwise the precomputed size at that index
			// is used.
			if (e.Index>-1)
			{
				e.ItemWidth = m_prefSizes[e.Index].Width;
				e.ItemHeight = m_prefSizes[e.Index].Height;
			}
		}

		private void OnDrawItem_tsItemCbx(Object sender, DrawItemEventArgs e)
		{
			if (e.Index > -1)
			{
				ToolStripComboBox comboBox = TSComboBox;
				if (comboBox!=null)
				{
					// Standardfont des Programms als Basis für die Texteingabe verwenden
					Font stdFont = CXWinApplication.CurrentApplication.StartWindow.Font;
					Brush textBrush = null;

					e.DrawBackground();
					// Selected rows use the highlight text brush and other rows the edit text
					// brush; both come from the theme and are not disposed here.
					if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
					{
						textBrush = CXUITheme.Brushes.HighlightText;
					}
					else
					{
						textBrush = CXUITheme.Brushes.TextEditGenText;
					}

					using (StringFormat sFormat = new StringFormat(StringFormat.GenericTypographic))
					{
						sFormat.LineAlignment = StringAlignment.Center;

						// The font name is drawn in the event font, inset by the horizontal
						// padding and centered vertically.
						Rectangle itemRect = new Rectangle(e.Bounds.X + STN_HOR_CORR, e.Bounds.Y, e.Bounds.Width - STN_HOR_CORR, e.Bounds.Height);
						e.Graphics.DrawString(comboBox.Items[e.Index].ToString(), e.Font, textBrush, itemRect, sFormat);

						using (Font crntFont = CXFonts.GetFont(comboBox.Items[e.Index].ToString(), stdFont.SizeInPoints + STN_SAMPLEFONT_DELTA))
						{
							// The sample starts at m_sampleLeftPos plus padding, which matches the
							// column width computed in InitPrefSizes.
							itemRect = new Rectangle(e.Bounds.X + m_sampleLeftPos + STN_HOR_CORR, e.Bounds.Y, e.Bounds.Width - m_sampleLeftPos - STN_HOR_CORR, e.Bounds.Height);
							e.Graphics.DrawString(m_sampleText, crntFont, textBrush, itemRect, sFormat);
						}
					}
				}
			}
		}

		#endregion
	}
}
