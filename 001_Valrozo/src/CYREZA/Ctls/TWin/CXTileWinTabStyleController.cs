/*
 * Supplies the painting style for tile-window tab controls: label spacing, a table of twelve
 * recolored control-box icons, and the drawing of label backgrounds, text and focus marks. All
 * colors come from the theme's TWin tab style through the overridden TabControlStyle property.
 * Most painting picks between the normal and the highlight style depending on whether the owning
 * tab control is highlighted; the focus mark instead follows whether the label is the current
 * page. InitControlBoxImages rebuilds the whole icon table and disposes each replaced image only
 * after its slot holds the new one. Label painting fills a plain background first and then lays a
 * button-like backdrop over hovered or current labels, while borders and the toolbar panel are
 * left unpainted.
 */
namespace Valrozo.CYREZA.Ctls.TWin
{
  using System.Windows.Forms;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using Valrozo.CYREZA.Theme;
  using Valrozo.CYREZA.Ctls.TabC;
  using Valrozo.CYREZA.Utils;
  
  //---------------
  public class CXTileWinTabStyleController : CXGenTabStyleController
  {
    internal const string C_TileWinMin_ImName   = "imIcoTileWinMinClassic10";
    internal const string C_TileWinMax_ImName   = "imIcoTileWinMaxClassic10";
    internal const string C_TileWinTile_ImName  = "imIcoTileWinTileClassic10";

    /// <summary>
    /// These twelve indexes address ControlBoxImages as filled by InitControlBoxImages: minimize
    /// occupies 0–3, maximize 4–7 and tile 8–11. Within each group of four, offset 0 is tinted with
    /// the dimmed highlight color, 1 with the dimmed normal color, 2 with the highlight fore color
    /// and 3 with the normal fore color.
    /// </summary>
    internal const int C_ImMinWinDimmActive = 0;
    internal const int C_ImMinWinDimmInactive = 1;
    internal const int C_ImMinWinHoverActive = 2;
    internal const int C_ImMinWinHoverInactive = 3;
    internal const int C_ImMaxWinDimmActive = 4;
    internal const int C_ImMaxWinDimmInactive = 5;
    internal const int C_ImMaxWinHoverActive = 6;
    internal const int C_ImMaxWinHoverInactive = 7;
    internal const int C_ImTileWinDimmActive = 8;
    internal const int C_ImTileWinDimmInactive = 9;
    internal const int C_ImTileWinHoverActive = 10;
    internal const int C_ImTileWinHoverInactive = 11;
    
    //---------
    public CXTileWinTabStyleController() : base()
    {
      L_Init();
    }

    //------------
    private void L_Init()
    {
      // Overrides the base controller's label layout metrics: labels start 2 px in, sit directly
      // against the tab control, are 6 px apart and get 4 px of horizontal padding.
      this.StnTabLabelStartPosition = 2;   
      this.TabLabelToTabCtlMargin = 0;
      this.TabLabelGap = 6;
      this.TabLabelPadding = new System.Windows.Forms.Padding(4, 0, 4, 0);
    }
    
    //---------                   
    protected override void InitControlBoxImages()
    {
      // The indexed reads and writes below need exactly 12 slots. Any other count causes the list
      // to be cleared and refilled with 12 nulls.
      if (this.ControlBoxImages.Count != 12)
      {
        this.ControlBoxImages.Clear();
        for (int i=0; i<12; i++)
          this.ControlBoxImages.Add(null);
      }
  		// When the dim percentage is 100, both dimmed colors stay Color.Empty. GetNewTileWinImage
  		// turns Empty into null, so slots 0, 1, 4, 5, 8 and 9 end up empty in that case.
  		int percentage = this.TabControlStyle.ControlBoxDimmPerc;
			Color dimmedHighlightedColor = Color.Empty;
			Color dimmedColor = Color.Empty;
      if (percentage != 100)
      {
        // The dimmed variants blend each style's back color with its fore color by the configured
        // percentage, so the dimmed icons lie between background and text color.
        dimmedHighlightedColor = CXColorUtil.MixColorByPerc(
                                        TabControlStyle.ControlStyleHighlight.Color,
                                        TabControlStyle.ControlStyleHighlight.ForeColor, percentage);
        dimmedColor = CXColorUtil.MixColorByPerc(
                                        TabControlStyle.ControlStyle.Color,
                                        TabControlStyle.ControlStyle.ForeColor, percentage);
      }
      Color miniArrowHighlightedColor = TabControlStyle.ControlStyleHighlight.ForeColor;
      Color miniArrowColor = TabControlStyle.ControlStyle.ForeColor;

      Image img;
      // Minimize icon
      img = this.ControlBoxImages[0];
      // The pattern is to read the old image, store its replacement, then dispose the old one.
      // This way the list never holds an image that has already been disposed.
      this.ControlBoxImages[0] = GetNewTileWinImage (C_TileWinMin_ImName, dimmedHighlightedColor);
      DisposeImage (img);
      //
      img = this.ControlBoxImages[1];
      this.ControlBoxImages[1] = GetNewTileWinImage (C_TileWinMin_ImName, dimmedColor);
      DisposeImage (img);
      //
      img = this.ControlBoxImages[2];
      this.ControlBoxImages[2] = GetNewTileWinImage (C_TileWinMin_ImName, miniArrowHighlightedColor);
      DisposeImage (img);
      //
      img = this.ControlBoxImages[3];
      this.ControlBoxImages[3] = GetNewTileWinImage (C_TileWinMin_ImName, miniArrowColor);
      DisposeImage (img);
      //.. Maximize icon
      img = this.ControlBoxImages[4];
      this.ControlBoxImages[4] = GetNewTileWinImage (C_TileWinMax_ImName, dimmedHighlightedColor);
      DisposeImage (img);
      //
      img = this.ControlBoxImages[5];
      this.ControlBoxImages[5] = GetNewTileWinImage (C_TileWinMax_ImName, dimmedColor);
      DisposeImage (img);
      //
      img = this.ControlBoxImages[6];
      this.ControlBoxImages[6] = GetNewTileWinImage (C_TileWinMax_ImName, miniArrowHighlightedColor);
      DisposeImage (img);
      //
      img = this.ControlBoxImages[7];
      this.ControlBoxImages[7] = GetNewTileWinImage (C_TileWinMax_ImName, miniArrowColor);
      DisposeImage (img);
      //.. Tile icon
      img = this.ControlBoxImages[8];
      this.ControlBoxImages[8] = GetNewTileWinImage (C_TileWinTile_ImName, dimmedHighlightedColor);
      DisposeImage (img);
      //
      img = this.ControlBoxImages[9];
      this.ControlBoxImages[9] = GetNewTileWinImage (C_TileWinTile_ImName, dimmedColor);
      DisposeImage (img);
      //
      img = this.ControlBoxImages[10];
      this.ControlBoxImages[10] = GetNewTileWinImage (C_TileWinTile_ImName, miniArrowHighlightedColor);
      DisposeImage (img);
      //
      img = this.ControlBoxImages[11];
      this.ControlBoxImages[11] = GetNewTileWinImage (C_TileWinTile_ImName, miniArrowColor);
      DisposeImage (img);
    }
    
    //---------
    private Image GetNewTileWinImage (string anImageName, Color aColor)
    {
      // Color.Empty stands for "no variant wanted", so the slot receives null instead of a tinted
      // image.
      if (aColor.IsEmpty)
        return null;
      // The cached resource image is only passed to GetSingleColoredImage and is not disposed
      // here. Only the images stored in ControlBoxImages are disposed on the next rebuild.
      Image img = CXResMan.RM.GetCachedImage (anImageName); 
      return Valrozo.CYREZA.Utils.CXImageUtil.GetSingleColoredImage (img, aColor);
    }
    
    //---------
    private void DisposeImage (Image anImage)
    {
      // Slots may legitimately hold null, either from the initial fill or from an Empty dim color,
      // so a null image is simply skipped.
      if (anImage != null)
        anImage.Dispose();
    }

    //---------
    /// <summary>
    /// L_Dispose
    /// </summary> 
    public override void L_Dispose ()
    {
    }
    
    //---------
    public override void PaintTabLabelPnl (PaintEventArgs pea, CXGenTabControl aTabCtl)
    {
      // The whole label panel gets the style background first, and the one-pixel corner line is
      // drawn over it afterwards.
      PaintItemBackground (pea.Graphics, aTabCtl.HighLighted, aTabCtl.TabLabelPanel.ClientRectangle);
      PaintLeftCorner (pea.Graphics, aTabCtl);
    }
    
    //---------
    public override void PaintToolbarPnl (PaintEventArgs pea, CXGenTabControl aTabCtl)
    {
    }

    //---------
    protected override void DrawTabLabelBackground(Graphics grfx, CXTabLabel aTabLabel, bool isCurrPage)
    {
      // The order matters here: the plain background must come first, because the hover or
      // selection backdrop is painted on top of it.
      PaintItemBackground (grfx, aTabLabel.TabControl.HighLighted, aTabLabel.ClientRectangle);
      PaintTWinTabLabelBackground (grfx, aTabLabel, isCurrPage);
    }

    //---------
    protected override void DrawTabLabelBorder(Graphics grfx, CXTabLabel aTabLabel, bool isCurrPage)
    {
      // nothing to do
    }

    //---------
    protected override void DrawTabLabelForeground(Graphics grfx, CXTabLabel aTabLabel, bool isCurrPage)
    {
      // Draw text and icon for the tab label
      Rectangle labelArea = DrawTabLabelImage (grfx, aTabLabel, isCurrPage);
      // The text color follows the owning control's highlighted state, not whether this label is
      // the current page.
      Color color = Color.Empty;
      if (aTabLabel.TabControl.HighLighted)
      {
        color = TabControlStyle.ControlStyleHighlight.ForeColor;
      }
      else
      {
        color = TabControlStyle.ControlStyle.ForeColor;
      }
      DrawText (grfx, aTabLabel, isCurrPage, labelArea, color);
    }

    //---------
    protected override void DrawTabLabelFocused(Graphics grfx, CXTabLabel aTabLabel, bool isCurrPage)
    {
      // Unlike the text, the focus rectangle color depends on isCurrPage. The padding of 1,2,1,2
      // insets the rectangle from the label edges.
      Color color = Color.Empty;
      if (isCurrPage)
      {
        color = TabControlStyle.ControlStyleHighlight.ForeColor;
      }
      else
      {
        color = TabControlStyle.ControlStyle.ForeColor;
      }
      Padding focusPadding = new Padding(1,2,1,2);
      DrawTabLabelFocusRect (grfx, aTabLabel, color, focusPadding);
    }
    
    //---------
    private void PaintItemBackground (Graphics grfx, bool highLighted, Rectangle aRectangle)
    {
      // The normal style is the default; when highlighted, all three of color, visual style and
      // percentage switch to the highlight style together.
      CXTabControlStyle tcs = TabControlStyle;
      Color backColor = tcs.ControlStyle.Color;
      CXVisualControlStyle vs = tcs.ControlStyle.VisualStyle;
      int perc = tcs.ControlStyle.Percentage;
      if (highLighted)
      {
        backColor = tcs.ControlStyleHighlight.Color;
        vs = tcs.ControlStyleHighlight.VisualStyle;
        perc = tcs.ControlStyleHighlight.Percentage;
      }
      Valrozo.CYREZA.Utils.CXPaintUtil.StyledFillRectangle (grfx, vs, aRectangle, backColor, perc);
    }

    //---------
    private void PaintTWinTabLabelBackground (Graphics grfx, CXTabLabel aTabLabel, bool isCurrPage)
    {
      // The backdrop is drawn for a hovered label, or for the current page only when more than one
      // tab is visible. A lone visible tab therefore shows no selection backdrop unless it is
      // hovered.
      if (aTabLabel.InHoverState || 
          ((isCurrPage) && (aTabLabel.TabControl.VisibleTabs.Count > 1)))
      {
        Color foreColor = Color.Empty;
        Color backColor = Color.Empty;
        if (aTabLabel.TabControl.HighLighted)
        {
          foreColor = TabControlStyle.ControlStyleHighlight.ForeColor;
          backColor = TabControlStyle.ControlStyleHighlight.Color;
        }
        else
        {
          foreColor = TabControlStyle.ControlStyle.ForeColor;
          backColor = TabControlStyle.ControlStyle.Color;
        }
        Rectangle tabRect = aTabLabel.ClientRectangle;
        // The rectangle is shrunk to leave room for the border. For example, a 80x24 label at
        // (0,0) becomes (0,1) with size 79x21.
        tabRect = new Rectangle (tabRect.X, tabRect.Y + 1, tabRect.Width - 1, tabRect.Height - 3);
        // Color.FromArgb(alpha, color) replaces the alpha value rather than multiplying it. A
        // hovered label therefore draws with alpha 180, and a non-hovered current label with alpha
        // 140.
        foreColor = Color.FromArgb (180, foreColor);
        if (!aTabLabel.InHoverState)
          foreColor = Color.FromArgb (140, foreColor);
        CXPaintUtil.DrawSelectedStdTSButtonBack (grfx, tabRect, foreColor, backColor, aTabLabel.InHoverState);
      }
    }
    
    //---------
    private void PaintLeftCorner (Graphics grfx, CXGenTabControl aTabControl)
    {
      // The corner is only painted for a CXTileWinTabControl that has a MultiTileWin. It is a
      // one-pixel line from x = -1 to 0 at the top edge, drawn in that window's border color.
      CXTileWinTabControl tabCtl = aTabControl as CXTileWinTabControl;
      if (tabCtl != null)
      {
        CXMultiTileWin  multiTileWin = tabCtl.MultiTileWin;
        if (multiTileWin != null)
        {
          using (Pen borderPen = new Pen(multiTileWin.L_BorderColor))
          {
            grfx.DrawLine (borderPen, -1, 0, 0, 0);
          }        
        }
      }
    }
    
    //---------
    protected override CXTabControlStyle TabControlStyle
    {
      get
      {
        // The property reads the theme's shared TWin tab style on every access, so each paint uses
        // whatever the theme currently holds.
        return CXUITheme.StyledElements.TWinTabControlStyle;
      }
    }
  }
}
