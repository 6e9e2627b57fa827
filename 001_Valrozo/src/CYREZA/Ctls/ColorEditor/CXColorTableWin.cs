using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Ctls.ColorEditor {
  /// <summary>
  /// Drop-down color palette: one full-width default entry followed by one chip per color from the
  /// list, laid out eight per row.
  /// </summary>
  public class CXColorTableWin : ToolStripDropDown {
    #region Private member variables ---------------------------------

    // A kind about color.
    private Color m_currColor;

    // A character string of a tool-tip.
    private string m_toolTipText;

    // index of item.
    private int m_itemIdx;

    // The standard color of CYREZA.
    private Color m_cyrezaColor;

    // Character string of the standard color of CYREZA.
    private string m_cyrezaColorTxt;

    // Character string of a tool-tip of the standard color of CYREZA.
    private string m_cyrezaColorToolTipTxt;

    #endregion // Private member variables ----------------------------

    #region Initialization and termination ------------------------

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="aCyrezaColorTxt">Character string of the standard color of CYREZA.</param>
    /// <param name="aCyrezaColorToolTipTxt">Character string of the standard color of CYREZA.</param>
    public CXColorTableWin(string aCyrezaColorTxt, string aCyrezaColorToolTipTxt) {
      m_cyrezaColorTxt = aCyrezaColorTxt;
      m_cyrezaColorToolTipTxt = aCyrezaColorToolTipTxt;

      // Initialization.
      L_Init();
    }


    /// <summary>
    /// Initialization of CYREZA_ColorTableWin.
    /// </summary>
    private void L_Init() {
      SuspendLayout();

      this.LayoutStyle = ToolStripLayoutStyle.Table;

      // Eight columns and seven rows allow the default row plus up to 48 chips.
      TableLayoutSettings layout = (TableLayoutSettings)LayoutSettings;
      layout.ColumnCount = 8;
      layout.RowCount = 7;

      var mItemCyrezaColor = new ToolStripMenuItem(m_cyrezaColorTxt);
      // Color of background is unified.
      Items.Add(mItemCyrezaColor);
      // The default entry spans all eight columns to form its own first row.
      layout.SetColumnSpan(mItemCyrezaColor, 8);
      Bitmap bm = new Bitmap(1, 1);
      using (Graphics g = Graphics.FromImage(bm)) {
        g.Clear(CXUITheme.Colors.ToolWindow.Value);
      }
      mItemCyrezaColor.Image = bm;
      // The default entry carries Color.Empty, meaning no explicit color; painting then falls back
      // to the standard color.
      mItemCyrezaColor.Tag = Color.Empty;
      mItemCyrezaColor.DisplayStyle = ToolStripItemDisplayStyle.Text;
      mItemCyrezaColor.Dock = DockStyle.Fill;
      mItemCyrezaColor.ToolTipText = m_cyrezaColorToolTipTxt;
      mItemCyrezaColor.MouseDown += OnMouseDown_menuItem;


      // Parameter of chip
      int CYREZA_SAMPLE_WIDTH = CYREZA_SAMPLE_EXT+1;
      int CYREZA_SAMPLE_HEIGHT = CYREZA_SAMPLE_EXT;
      Rectangle rcBound = new Rectangle(1, 0, CYREZA_SAMPLE_WIDTH, CYREZA_SAMPLE_HEIGHT);
      var padding = new Padding(1,0,1,0);
      var ColorList = CXColorUtil.GetCyrezaColorList();
      string csGuide = CXResMan.RTM.GetString("ctlColEdColVal");

      // Chip of color is generated, respectively.
      for (int i=0; i<ColorList.Count; i++) {
        Bitmap bmBk = new Bitmap(CYREZA_SAMPLE_WIDTH, CYREZA_SAMPLE_HEIGHT);
        using (Graphics g = Graphics.FromImage(bmBk)) {
          using (SolidBrush brush = new SolidBrush(ColorList[i])) {
            g.FillRectangle(brush, rcBound);
            g.DrawRectangle(CXUITheme.Pens.ControlDark, rcBound.Left, rcBound.Top, rcBound.Width-2, rcBound.Height-1);
          }
        }
        var mItem = new ToolStripMenuItem(bmBk);
        mItem.Padding = padding;
        mItem.ImageScaling = ToolStripItemImageScaling.None;
        mItem.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
        mItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
        mItem.ToolTipText = csGuide + CXColorUtil.GetColorValueString(ColorList[i]);
        // The chip color is stored in Tag so selection reads it back without a separate lookup.
        mItem.Tag = ColorList[i];
        mItem.MouseDown += OnMouseDown_menuItem;
        // Item of menu is added.
        Items.Add(mItem);
      }

      // Default color
      m_cyrezaColor = CXUITheme.Colors.DocEdit.Value;

      // Each time the drop-down opens, the last chosen item gets selection again.
      Opening += OnOpening_colorTable;

      ResumeLayout();
    }

    #endregion // Initialization and termination --------------------

    #region Properties ---------------------------------------------

    /// <summary>
    /// A present color is acquired.
    /// </summary>
    public Color CurrentColor {
      get { return m_currColor; }
    }

    /// <summary>
    /// A character string of a tool-tip is acquired.
    /// </summary>
    public string ToolTipText {
      get { return m_toolTipText; }
    }

    /// <summary>
    /// The standard color of CYREZA is acquired.
    /// </summary>
    internal Color StandardColor {
      get { return m_cyrezaColor; }
    }

    /// <summary>
    /// I set item.
    /// </summary>
    /// <param name="anIndex">index of item.</param>
    internal void SetSelectedItem(int anIndex) {
      m_itemIdx = anIndex;
      // The index must point at an existing item whose Tag holds a Color, or the cast and indexing
      // fail.
      m_currColor = (Color)Items[m_itemIdx].Tag;
      m_toolTipText = Items[m_itemIdx].ToolTipText;
      Items[m_itemIdx].BackColor = CXUITheme.Colors.Highlight.Value;
      Items[m_itemIdx].ForeColor = CXUITheme.Colors.HighlightText.Value;
      Items[m_itemIdx].Select();
    }

    /// <summary>
    /// I set the standard color of CYREZA.
    /// </summary>
    /// <param name="aCyrezaColor">The standard color of CYREZA.</param>
    internal void SetCyrezaColor(Color aCyrezaColor) {
      // Color.Empty is ignored so the theme default stays in place.
      if (aCyrezaColor != Color.Empty) {
        m_cyrezaColor = aCyrezaColor;
      }
    }

    #endregion // Properties

    #region Event handler ------------------------------------------

    /// <summary>
    /// Processing at the time "Opening".
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Event parameter.</param>
    private void OnOpening_colorTable(object sender, System.ComponentModel.CancelEventArgs e) {
      Items[m_itemIdx].Select();
    }


    /// <summary>
    /// Processing of "MouseDown".
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Event parameter.</param>
    private void OnMouseDown_menuItem(object sender, MouseEventArgs e) {
      // This table has no selection state.
      // A color palette acts only as an acquisition source of color information.
      if (e.Button == MouseButtons.Left) {
        if (sender is ToolStripMenuItem mItem) {
          // Index 0 is the default entry, which is never given the highlight colors here.
          if (m_itemIdx > 0) {
            Items[m_itemIdx].BackColor = BackColor;
            Items[m_itemIdx].ForeColor = ForeColor;
          }
          m_itemIdx = Items.IndexOf(mItem);
          if (m_itemIdx > 0) {
            Items[m_itemIdx].BackColor = CXUITheme.Colors.Highlight.Value;
            Items[m_itemIdx].ForeColor = CXUITheme.Colors.HighlightText.Value;
          }
          m_currColor = (Color)mItem.Tag;
          m_toolTipText = mItem.ToolTipText;
        }
      }
    }

    /// <summary>
    /// Processing of "Paint".
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Event parameter.</param>
    private void OnPaint_toolStripItem(object sender, PaintEventArgs e) {
      Color bkColor = m_currColor;
      // An empty current color means the default entry was picked, so the standard color is shown
      // instead.
      if (bkColor.IsEmpty) {
        bkColor = m_cyrezaColor;
      }
      
      // Present position is drawn on the "ToolStripSplitButton".
      ToolStripSplitButton mButton = sender as ToolStripSplitButton;
      if (mButton.Image != null) {
        int width = mButton.Image.Width;
        // The color bar is three quarters of the image width and a quarter of its height, placed
        // below the vertical centre; a 16 by 16 image gives a 12 by 4 bar.
        width -= width / 4;
        int height = (int)Math.Ceiling(mButton.Image.Height / 4.0);
        // The division is integer before Math.Ceiling, so odd leftover widths round down.
        int left = (int)Math.Ceiling((double)((mButton.ButtonBounds.Width - width) / 2));
        int top = (int)Math.Ceiling(mButton.ButtonBounds.Height / 2.0) + height;
        using (Brush brush = new SolidBrush(bkColor)) {
          e.Graphics.FillRectangle(brush, new Rectangle(left, top, width, height));
        }
      }
    }
    #endregion // Event handler


    #region Constants -----------------------------

    // The margin of color sample.
    private static int CYREZA_SAMPLE_EXT = 14;

    #endregion // Constants ------------------------
  } // End of CYREZA_ColorTableWin class
}//namespace
