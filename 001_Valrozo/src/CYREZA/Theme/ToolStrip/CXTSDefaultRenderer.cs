/*
 * Works out colours and paints the backgrounds, borders, separators, check marks and image margins
 * of Windows Forms menus, toolbars and status bars from the settings in CXUITheme.ToolStrips. Each
 * public method takes a CXToolStripWinType, which GetToolBarStyle maps to the main, sub-window or
 * editor toolbar style, along with the matching ToolStrip render event arguments. The Set…Pars
 * methods only change colours on the event arguments. The DoRender… methods paint into e.Graphics
 * and return a bool; most of them set it to true only once they have chosen a set style and
 * painted it. A style counts as unset when its core colour and core fore colour are empty and its
 * visual style is None; bordered styles also need an empty core border colour. The one shared
 * instance comes from Renderer and keeps no per-call state.
 */
namespace Valrozo.CYREZA.Theme.ToolStrip {
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Windows.Forms;
  using System.Windows.Forms.VisualStyles;
  
  using Valrozo.CYREZA.Utils;
  using Valrozo.CYREZA.Ctls.ToolStrip;
  
  // Is CXTSDefaultRenderer
  // ___________________________________________________
  public class CXTSDefaultRenderer {
  
    /// <summary>
    /// Pixel inset used in two places: it keeps toolbar separators away from the strip edges and
    /// keeps the overflow button fill away from the neighbouring items.
    /// </summary>
    private const int CYREZA_TOOLBARSEPARATOR_PAD = 3;
    /// <summary>
    /// Created by Renderer on first access and reused afterwards.
    /// </summary>
    private static CXTSDefaultRenderer sm_inst = null;
    /// <summary>
    /// Internal, so code outside this assembly can't construct an instance and gets the shared one
    /// from Renderer.
    /// </summary>
    internal CXTSDefaultRenderer() { }
    /// <summary>
    /// Creates the instance on the first call; every later call returns the same object.
    /// </summary>
    public static CXTSDefaultRenderer Renderer {
      get {
        if (sm_inst == null) {
          sm_inst = new CXTSDefaultRenderer();
        }
        return sm_inst;
      }
    }
    
    /// <summary>
    /// Sets e.ArrowColor from the item state for menu items, drop-down buttons and split buttons.
    /// Other item types, and any case where no colour is found, keep the arrow colour already in e.
    /// </summary>
    public virtual void SetRenderArrowPars(CXToolStripWinType aWinType, ToolStripArrowRenderEventArgs e) {
      Color arrowClr = Color.Empty;
      if (e.Item is ToolStripMenuItem) {
        arrowClr = GetMenuItemForeColor(e.Item);
      }
      else {
        if (e.Item is ToolStripDropDownButton) {
          CXTSToolbar tbStyle = GetToolBarStyle(aWinType);
          if (tbStyle != null) {
            CXStyledContent aStyledContent = null;
            ToolStripDropDownButton itmButton = e.Item as ToolStripDropDownButton;
            // The overflow button derives from ToolStripDropDownButton, so it is singled out here
            // and given the overflow styles, which have no disabled variant.
            ToolStripOverflowButton btnOvf = itmButton as ToolStripOverflowButton;
            if (btnOvf != null) {
              if (btnOvf.Pressed) {
                aStyledContent = tbStyle.OverflowButtonPressed;
              }
              else if (btnOvf.Selected) {
                aStyledContent = tbStyle.OverflowButtonSelected;
              }
              else {
                aStyledContent = tbStyle.OverflowButton;
              }
            }
            else {
              // For ordinary drop-down buttons, disabled wins over everything, then pressed over
              // selected.
              if (itmButton.Enabled) {
                if (itmButton.Pressed) {
                  aStyledContent = tbStyle.ItemPressed;
                }
                else if (itmButton.Selected) {
                  aStyledContent = tbStyle.ItemSelected;
                }
                else {
                  aStyledContent = tbStyle.Item;
                }
              }
              else {
                aStyledContent = tbStyle.ItemDisabled;
              }
            }
            
            // The fore colour is read only from a set style, so an unset state style leaves
            // arrowClr empty and e unchanged.
            if (aStyledContent != null && !(aStyledContent.CoreColor.CoreValue.IsEmpty && aStyledContent.CoreForeColor.CoreValue.IsEmpty && aStyledContent.VisualStyle == CXVisualControlStyle.None)) {
              arrowClr = aStyledContent.ForeColor;
            }
          }
        }
        else if (e.Item is ToolStripSplitButton) {
          CXTSToolbar tbStyle = GetToolBarStyle(aWinType);
          if (tbStyle != null) {
            CXStyledContent aStyledContent = null;
            ToolStripSplitButton itmButton = e.Item as ToolStripSplitButton;
            if (itmButton.Enabled) {
              if (itmButton.Pressed) {
                aStyledContent = tbStyle.ItemPressed;
              }
              else if (itmButton.Selected) {
                aStyledContent = tbStyle.ItemSelected;
              }
              else {
                aStyledContent = tbStyle.Item;
              }
              // For an enabled split button, the state style's ForeColor is taken without the
              // unset test used in the other branches.
              arrowClr = aStyledContent.ForeColor;
            }
            else {
              aStyledContent = tbStyle.ItemDisabled;
              if (aStyledContent != null && !(aStyledContent.CoreColor.CoreValue.IsEmpty && aStyledContent.CoreForeColor.CoreValue.IsEmpty && aStyledContent.VisualStyle == CXVisualControlStyle.None)) {
                arrowClr = aStyledContent.ForeColor;
              }
              // For a disabled split button whose style gives no colour, the fallback is the
              // item's BackColor, so the arrow is painted in the item's background colour.
              if (arrowClr.IsEmpty) {
                arrowClr = e.Item.BackColor;
              }
            }
          }
        }
      }
      // An empty colour means nothing was decided, and e.ArrowColor stays as supplied.
      if (!arrowClr.IsEmpty) {
        e.ArrowColor = arrowClr;
      }
    }
    
    /// <summary>
    /// GetBorderedItemStyle picks the state style, or null for anything that isn't a
    /// ToolStripButton. ApplyBorderItemStyle then paints that style over the whole item and returns
    /// false when there is no set style.
    /// </summary>
    public virtual bool DoRenderButtonBackground(CXToolStripWinType aWinType, ToolStripItemRenderEventArgs e) {
      CXStyledBordered borderedStyle = null;
      CXTSToolbar tbStyle = GetToolBarStyle(aWinType);
      if (tbStyle != null) {
        borderedStyle = GetBorderedItemStyle(e.Item, tbStyle);
      }
      return ApplyBorderItemStyle(borderedStyle, e, tbStyle);
    }
    
    /// <summary>
    /// Same flow as DoRenderButtonBackground, but the state is read from a ToolStripDropDownButton
    /// and there are no checked variants. Disabled wins over pressed, and pressed over selected.
    /// </summary>
    public virtual bool DoRenderDropDownButtonBackground(CXToolStripWinType aWinType, ToolStripItemRenderEventArgs e) {
      CXStyledBordered borderedStyle = null;
      CXTSToolbar tbStyle = GetToolBarStyle(aWinType);
      if (tbStyle != null) {
        ToolStripDropDownButton itmButton = e.Item as ToolStripDropDownButton;
        if (itmButton != null) {
          if (itmButton.Enabled) {
            if (itmButton.Pressed) {
              borderedStyle = tbStyle.ItemPressed;
            }
            else if (itmButton.Selected) {
              borderedStyle = tbStyle.ItemSelected;
            }
            else {
              borderedStyle = tbStyle.Item;
            }
          }
          else {
            borderedStyle = tbStyle.ItemDisabled;
          }
        }
      }
      return ApplyBorderItemStyle(borderedStyle, e, tbStyle);
    }
    
    /// <summary>
    /// Fills the image margin, but only for drop-downs, always with the menu ImageMargin style
    /// whatever the window type. This unset test ignores the fore colour, so a margin style with
    /// only a fore colour set is not painted.
    /// </summary>
    public virtual bool DoRenderImageMargin(CXToolStripWinType aWinType, ToolStripRenderEventArgs e) {
      bool result = false;
      ToolStripDropDown tsDropDown = e.ToolStrip as ToolStripDropDown;
      if (tsDropDown != null) {
        CXStyledContent aStyledContent = CXUITheme.ToolStrips.TSMenu.ImageMargin;
        if (!(aStyledContent.CoreColor.CoreValue.IsEmpty && aStyledContent.VisualStyle == CXVisualControlStyle.None)) {
          result = true;
          Color theClr = aStyledContent.Color;
          // A style with a visual style but no colour falls back to the system menu colour when
          // the system or base style is active, otherwise to the control colour.
          if (theClr.IsEmpty) {
            if (CXUITheme.ToolStrips.IsSystemOrBaseStyleActive) {
              theClr = CXUITheme.Colors.Menu.Value;
            }
            else {
              theClr = CXUITheme.Colors.Control.Value;
            }
          }
          // The gradient angle is fixed at 0 here instead of following the strip orientation.
          CXPaintUtil.StyledFillRectangle(e.Graphics, aStyledContent.VisualStyle, e.AffectedBounds, theClr, aStyledContent.Percentage, 0f);
          // After the margin is filled, the part of the drop-down that touches a main-menu owner
          // item may be filled in the drop-down colour; see DropDownConnectedToOwnerItem.
          DrawDropDownConnectedArea(aWinType, tsDropDown, e);
        }
      }
      return result;
    }

    /// <summary>
    /// Never paints and always returns false.
    /// </summary>
    public virtual bool DoRenderItemBackground(CXToolStripWinType aWinType, ToolStripItemRenderEventArgs e) {
      bool result = false;
      return result;
    }
    
    /// <summary>
    /// Draws the check mark for checked, enabled menu items without an image, on drop-down menus
    /// whose check margin is hidden. Returns false when the check margin is shown or the checked
    /// decoration style is unset. In every other case it returns true, including strips that aren't
    /// drop-down menus and items that need no check.
    /// </summary>
    public virtual bool DoRenderItemCheck(CXToolStripWinType aWinType, ToolStripItemImageRenderEventArgs e) {
      bool result = true;
      ToolStripDropDownMenu dropDownMenu = e.ToolStrip as ToolStripDropDownMenu;
      if (dropDownMenu != null) {
        if (dropDownMenu.ShowCheckMargin) {
          result = false;
        }
        else {
          ToolStripMenuItem tsmItem = e.Item as ToolStripMenuItem;
          if (tsmItem != null) {
            if (tsmItem.Image == null && tsmItem.Enabled && tsmItem.Checked) {
              // The check mark image is drawn only when the decoration box was painted behind it.
              if (DrawMenuItemCheckedDecoration(e.Graphics, tsmItem, e.ImageRectangle)) {
                Image checkImg = null;
                if (e.Item.Pressed) {
                  checkImg = CXUITheme.Images.SmallMenuCheckMarkPressed;
                }
                else if (e.Item.Selected) {
                  checkImg = CXUITheme.Images.SmallMenuCheckMarkSelected;
                }
                else {
                  checkImg = CXUITheme.Images.SmallMenuCheckMark;
                }
                // Centres the image in ImageRectangle with Math.Round, which rounds halves to
                // even. A 16-pixel rectangle and an 11-pixel image give 8 - 5.5 = 2.5, which
                // rounds to 2; a 9-pixel image gives 3.5, which rounds to 4.
                int x = e.ImageRectangle.Left + (int)Math.Round((double)(e.ImageRectangle.Width / 2f - checkImg.Width/2f));
                int y = e.ImageRectangle.Top + (int)Math.Round((double)(e.ImageRectangle.Height / 2f - checkImg.Height / 2f));
                CXImageUtil.DrawUnscaledImage(e.Graphics, checkImg, x, y);
              }
              else {
                result = false;
              }
            }
          }
        }
      }
      return result;
    }
    
    /// <summary>
    /// Counterpart of DoRenderItemCheck for checked, enabled menu items that do have an image, on
    /// drop-down menus whose check margin is hidden. It paints the checked decoration, then draws
    /// e.Image stretched into ImageRectangle on top. Only in that case does it return true;
    /// otherwise it draws nothing.
    /// </summary>
    public virtual bool DoRenderItemImage(CXToolStripWinType aWinType, ToolStripItemImageRenderEventArgs e) {
      bool result = false;
      ToolStripDropDownMenu dropDownMenu = e.ToolStrip as ToolStripDropDownMenu;
      if (dropDownMenu != null && !dropDownMenu.ShowCheckMargin) {
        ToolStripMenuItem tsmItem = e.Item as ToolStripMenuItem;
        if (tsmItem != null) {
          if (tsmItem.Image != null && tsmItem.Enabled && tsmItem.Checked) {
            if (DrawMenuItemCheckedDecoration(e.Graphics, tsmItem, e.ImageRectangle)) {
              result = true;
              e.Graphics.DrawImage(e.Image, e.ImageRectangle);
            }
          }
        }
      }
      return result;
    }
    
    /// <summary>
    /// Sets e.TextColor by strip type: main menu bar, drop-down menu items and separators, status
    /// bar, and everything else as toolbar items. An empty result leaves the text colour as
    /// supplied.
    /// </summary>
    public virtual void SetRenderItemTextPars(CXToolStripWinType aWinType, ToolStripItemTextRenderEventArgs e) {
      Color txtColor = Color.Empty;
      // Main menu bar items use the pressed style, then the selected style, then the bar's own
      // Main style.
      if (e.ToolStrip is MenuStrip) {
        CXStyledContent aStyledContent = null;
        if (e.Item.Pressed) {
          aStyledContent = CXUITheme.ToolStrips.TSMenu.MainItemPressed;
        }
        else if (e.Item.Selected) {
          aStyledContent = CXUITheme.ToolStrips.TSMenu.MainItemSelected;
        }
        else {
          aStyledContent = CXUITheme.ToolStrips.TSMenu.Main;
        }
        if (aStyledContent != null && !(aStyledContent.CoreColor.CoreValue.IsEmpty && aStyledContent.CoreForeColor.CoreValue.IsEmpty && aStyledContent.VisualStyle == CXVisualControlStyle.None)) {
          txtColor = aStyledContent.ForeColor;
        }
      }
      else if (e.ToolStrip is ToolStripDropDown && !(e.ToolStrip is ToolStripOverflow) && !(e.ToolStrip is CXSubToolBar) && (e.Item is ToolStripMenuItem || e.Item is ToolStripSeparator)) {
        txtColor = GetMenuItemForeColor(e.Item);
      }
      else if (e.ToolStrip is StatusStrip) {
        // On a status bar, the first item keeps its own ForeColor, and every other item takes the
        // status bar style's fore colour when that style is set.
        bool isFirstItem = false;
        int itemIndex = e.ToolStrip.Items.IndexOf(e.Item);
        if (itemIndex == 0) {
          txtColor = e.Item.ForeColor;
          isFirstItem = true;
        }
        if (!isFirstItem) {
          CXStyledContent aStyledContent = CXUITheme.ToolStrips.Statusbar.TSStyle;
          if (aStyledContent != null && !(aStyledContent.CoreColor.CoreValue.IsEmpty && aStyledContent.CoreForeColor.CoreValue.IsEmpty && aStyledContent.VisualStyle == CXVisualControlStyle.None)) {
            txtColor = aStyledContent.ForeColor;
          }
        }
      }
      else {
        CXTSToolbar tbStyle = GetToolBarStyle(aWinType);
        CXStyledContent aStyledContent = null;
        if (tbStyle != null) {
          // Labels take the toolbar's own style, not an item state style.
          if (e.Item is ToolStripLabel) {
            aStyledContent = tbStyle.TSStyle;
          }
          else {
            // Buttons reuse the state choice made for their background, including the checked
            // variants, so text and fill come from the same style. GetBorderedItemStyle returns
            // null for any other item, which then uses the plain state styles.
            aStyledContent = GetBorderedItemStyle(e.Item, tbStyle);
            if (aStyledContent == null) {
              if (e.Item.Enabled) {
                // Selected is tested before pressed here, the reverse of the background order, so
                // an item that is both takes the selected style's fore colour.
                if (e.Item.Selected) {
                  aStyledContent = tbStyle.ItemSelected;
                }
                else if (e.Item.Pressed) {
                  aStyledContent = tbStyle.ItemPressed;
                }
                else {
                  aStyledContent = tbStyle.Item;
                }
              }
              else {
                aStyledContent = tbStyle.ItemDisabled;
              }
            }
          }
        }
        if (aStyledContent != null && !(aStyledContent.CoreColor.CoreValue.IsEmpty && aStyledContent.CoreForeColor.CoreValue.IsEmpty && aStyledContent.VisualStyle == CXVisualControlStyle.None)) {
          txtColor = aStyledContent.ForeColor;
        }
      }
      if (!txtColor.IsEmpty) {
        e.TextColor = txtColor;
      }
    }

    public virtual bool DoRenderLabelBackground(CXToolStripWinType aWinType, ToolStripItemRenderEventArgs e) {
      bool result = false;
      return result;
    }
    
    /// <summary>
    /// Paints the highlight of main-menu and drop-down menu items. Main-menu items get a style only
    /// when pressed or selected. Drop-down items use ItemSelectedDisabled when disabled and either
    /// selected or pressed, and otherwise the pressed or selected style. Idle items are not painted
    /// and return false.
    /// </summary>
    public virtual bool DoRenderMenuItemBackground(CXToolStripWinType aWinType, ToolStripItemRenderEventArgs e) {
      bool result = false;
      int leftRightPad = 0;
      CXStyledBordered borderedStyle = null;
      if (e.ToolStrip is MenuStrip) {
        if (e.Item.Pressed) {
          borderedStyle = CXUITheme.ToolStrips.TSMenu.MainItemPressed;
        }
        else if (e.Item.Selected) {
          borderedStyle = CXUITheme.ToolStrips.TSMenu.MainItemSelected;
        }
      }
      else {
        // Drop-down items are inset horizontally; main-menu items use the full width.
        leftRightPad = 2;
        
        if (!e.Item.Enabled && (e.Item.Selected || e.Item.Pressed)) {
          borderedStyle = CXUITheme.ToolStrips.TSMenu.ItemSelectedDisabled;
        }
        else {
          if (e.Item.Pressed) {
            borderedStyle = CXUITheme.ToolStrips.TSMenu.ItemPressed;
          }
          else if (e.Item.Selected) {
            borderedStyle = CXUITheme.ToolStrips.TSMenu.ItemSelected;
          }
        }
      }
      
      // The border colour counts in this test, so a style with only a border colour still paints.
      if (borderedStyle != null && !(borderedStyle.CoreColor.CoreValue.IsEmpty && borderedStyle.CoreForeColor.CoreValue.IsEmpty && borderedStyle.VisualStyle == CXVisualControlStyle.None && borderedStyle.CoreBorderColor.CoreValue.IsEmpty)) {
        result = true;
        // With a pad of 2 the width is trimmed by 2*2-1 = 3. A 100-pixel item then gets a
        // rectangle from x = 2 that is 97 wide, leaving 2 pixels free on the left and 1 on the
        // right. With a pad of 0 the rectangle covers the whole item.
        int cutPixXPerAside = leftRightPad * 2;
        if (cutPixXPerAside > 0) {
          cutPixXPerAside--;
        }
        Rectangle affectedRect = new Rectangle(leftRightPad, 0, e.Item.Width-cutPixXPerAside, e.Item.Height);
        // Uses the style's own rounding and angle directly, without the toolbar rounding rules
        // that ApplyBorderItemStyle applies.
        CXPaintUtil.StyleFillRectangleBordered(e.Graphics, borderedStyle.VisualStyle, affectedRect, borderedStyle.Color, borderedStyle.Percentage, borderedStyle.BorderColor, borderedStyle.RoundedType, borderedStyle.RoundedIntens, borderedStyle.Angle);
      }
      return result;
    }
    
    /// <summary>
    /// Paints the overflow button with the toolbar's overflow styles, limited to the area from
    /// GetOverflowButtonArea instead of the whole item.
    /// </summary>
    public virtual bool DoRenderOverflowButtonBackground(CXToolStripWinType aWinType, ToolStripItemRenderEventArgs e) {
      CXStyledBordered borderedStyle = null;
      CXTSToolbar tbStyle = GetToolBarStyle(aWinType);
      if (tbStyle != null) {
        ToolStripOverflowButton tsOvrfwBtn = e.Item as ToolStripOverflowButton;
        if (tsOvrfwBtn != null) {
          if (tsOvrfwBtn.Pressed) {
            borderedStyle = tbStyle.OverflowButtonPressed;
          }
          else if (tsOvrfwBtn.Selected) {
            borderedStyle = tbStyle.OverflowButtonSelected;
          }
          else {
            borderedStyle = tbStyle.OverflowButton;
          }
        }
      }
      Rectangle overflowDropDownArea = GetOverflowButtonArea(e);
      return ApplyBorderItemStyle(borderedStyle, e, tbStyle, overflowDropDownArea, null);
    }

    /// <summary>
    /// Draws separators in drop-down menus and on toolbars. It paints only when the theme gives a
    /// separator colour or a non-zero gradient direction; otherwise it returns false.
    /// </summary>
    public virtual bool DoRenderSeparator(CXToolStripWinType aWinType, ToolStripSeparatorRenderEventArgs e) {
      bool result = false;
      ToolStripDropDownMenu tsDropDownMenu = e.ToolStrip as ToolStripDropDownMenu;
      if (tsDropDownMenu != null) {
        // GetCXCoreColor picks between the colour's CoreValue and Value depending on whether the
        // base style is active.
        Color separatorColor = GetCXCoreColor(CXUITheme.ToolStrips.TSMenu.SeparatorColor);
        int separatorGradDirection = CXUITheme.ToolStrips.TSMenu.DrawSeparatorGradient;
        if (!separatorColor.IsEmpty || separatorGradDirection != 0) {
          result = true;
          // When a gradient is requested without a colour, the separator's own ForeColor is used,
          // or ControlDark if the item isn't a ToolStripSeparator.
          if (separatorColor.IsEmpty) {
            ToolStripSeparator tsmSeparator = e.Item as ToolStripSeparator;
            if (tsmSeparator != null) {
              separatorColor = tsmSeparator.ForeColor;
            }
            else {
              separatorColor = CXUITheme.Colors.ControlDark.Value;
            }
          }
          
          // The line starts past each margin shown on the left: 4 pixels plus the icon width + 8
          // per margin. With 16-pixel icons and both margins shown that is 4 + 24 + 24 = 52. The
          // line ends 4 pixels before the right edge, halfway down the item.
          int hSeparator = e.Item.Height / 2;
          int leftPoint = 4;
          int ZIconSize = CXUITheme.ToolStrips.MenuImageSize.Width;
          if (tsDropDownMenu.ShowImageMargin) {
            leftPoint = leftPoint + ZIconSize + 8;
          }
          if (tsDropDownMenu.ShowCheckMargin) {
            leftPoint = leftPoint + ZIconSize + 8;
          }
          
          // Only directions -1 and 0 are handled, each with one solid line; any other non-zero
          // value still makes the method return true.
          switch (separatorGradDirection) {
            case -1:
            case 0:
              using (Pen gPen = new Pen(separatorColor)) {
                e.Graphics.DrawLine(gPen, leftPoint, hSeparator, e.Item.Width - 4, hSeparator);
              }
              break;
          }
        }
      }
      else {
        CXTSToolbar tbStyle = GetToolBarStyle(aWinType);
        // When the toolbar builds item groups, no separator is drawn here and the method returns
        // false.
        if (tbStyle != null && !tbStyle.BuildItemGroups) {
          Color separatorColor = GetCXCoreColor(tbStyle.SeparatorColor);
          int separatorGradDirection = tbStyle.DrawSeparatorGradient;
          if (!separatorColor.IsEmpty || separatorGradDirection != 0) {
            result = true;
            if (separatorColor.IsEmpty) {
              ToolStripSeparator tsmSeparator = e.Item as ToolStripSeparator;
              if (tsmSeparator != null) {
                separatorColor = tsmSeparator.ForeColor;
              }
              else {
                separatorColor = CXUITheme.Colors.ControlDark.Value;
              }
            }
            if (e.ToolStrip != null) {
              int x1 = 0;
              int y1 = 0;
              int x2 = 0;
              int y2 = 0;
              // A horizontal toolbar gets a vertical line at the item's centre, inset
              // CYREZA_TOOLBARSEPARATOR_PAD pixels at top and bottom; a vertical toolbar gets
              // the horizontal counterpart.
              if (e.ToolStrip.Orientation == Orientation.Horizontal) {
                // A 6×25 item on a horizontal toolbar gets a line at x = 3 running from y = 3 to y
                // = 21.
                x1 = e.Item.Width / 2;
                x2 = x1;
                y1 = 0 + CYREZA_TOOLBARSEPARATOR_PAD;
                y2 = e.Item.Height - 1 - CYREZA_TOOLBARSEPARATOR_PAD;
              }
              else {
                x1 = 0 + CYREZA_TOOLBARSEPARATOR_PAD;
                x2 = e.Item.Width - 1 - CYREZA_TOOLBARSEPARATOR_PAD;
                y1 = e.Item.Height / 2;
                y2 = y1;
              }
              switch (separatorGradDirection) {
                case -1:
                case 0:
                  using (Pen gPen = new Pen(separatorColor)) {
                    e.Graphics.DrawLine(gPen, x1, y1, x2, y2);
                  }
                  break;
              }
            }
          }
        }
      }
      
      return result;
    }
    
    /// <summary>
    /// Paints split buttons as composite fills, with one style for the button part and one for the
    /// drop-down part. The styles depend on which part is pressed, whether the item is selected,
    /// and whether it is a checked CXToolStripCheckSplitButton. Idle unchecked and disabled split
    /// buttons use a single style over the whole item.
    /// </summary>
    public virtual bool DoRenderSplitButtonBackground(CXToolStripWinType aWinType, ToolStripItemRenderEventArgs e) {
      CXStyledBordered borderedStyle = null;
      bool result = false;
      CXTSToolbar tbStyle = GetToolBarStyle(aWinType);
      if (tbStyle != null) {
        bool isChecked = false;
        // Only CXToolStripCheckSplitButton carries a checked state; any other split button counts
        // as unchecked.
        CXToolStripCheckSplitButton csSplitBtn = e.Item as CXToolStripCheckSplitButton;
        if (csSplitBtn != null) {
          isChecked = csSplitBtn.Checked;
        }
        ToolStripSplitButton itmSplitButton = e.Item as ToolStripSplitButton;
        if (itmSplitButton != null) {
          if (itmSplitButton.Enabled) {
            // The pressed part gets ItemPressed and the other part gets the selected or
            // selected-checked style. A split button that is only hovered uses the same style for
            // both parts.
            if (itmSplitButton.ButtonPressed) {
              if (isChecked) {
                result = ApplySplitButtonStyles(itmSplitButton, tbStyle
                  , tbStyle.ItemPressed, tbStyle.ItemSelectedChecked, e);
              }
              else {
                result = ApplySplitButtonStyles(itmSplitButton, tbStyle
                  , tbStyle.ItemPressed, tbStyle.ItemSelected, e);
              }
            }
            else if (itmSplitButton.DropDownButtonPressed) {
              if (isChecked) {
                result = ApplySplitButtonStyles(itmSplitButton, tbStyle
                  , tbStyle.ItemSelectedChecked, tbStyle.ItemPressed, e);
              }
              else {
                result = ApplySplitButtonStyles(itmSplitButton, tbStyle
                  , tbStyle.ItemSelected, tbStyle.ItemPressed, e);
              }
            }
            else if (itmSplitButton.Selected) {
              if (isChecked) {
                result = ApplySplitButtonStyles(itmSplitButton, tbStyle
                  , tbStyle.ItemSelectedChecked, tbStyle.ItemSelectedChecked, e);
              }
              else {
                result = ApplySplitButtonStyles(itmSplitButton, tbStyle
                  , tbStyle.ItemSelected, tbStyle.ItemSelected, e);
              }
            }
            else if (isChecked) {
              result = ApplySplitButtonStyles(itmSplitButton, tbStyle
                , tbStyle.ItemChecked, tbStyle.ItemChecked, e);
            }
            else {
              borderedStyle = tbStyle.Item;
            }
          }
          else {
            borderedStyle = tbStyle.ItemDisabled;
          }
        }
      }
      // If ApplySplitButtonStyles painted, the method stops here. In the composite branches
      // borderedStyle is still null, so if nothing was painted the next call returns false.
      if (result) {
        return result;
      }
      return ApplyBorderItemStyle(borderedStyle, e, tbStyle);
    }

    public virtual bool DoRenderStatusStripSizingGrip(CXToolStripWinType aWinType, ToolStripRenderEventArgs e) {
      bool result = false;
      return result;
    }
    
    /// <summary>
    /// Fills the whole strip background with a style chosen by strip kind: main menu bar, status
    /// bar, or a toolbar and its drop-downs.
    /// </summary>
    public virtual bool DoRenderToolStripBackground(CXToolStripWinType aWinType, ToolStripRenderEventArgs e) {
      CXStyledContent aStyledContent = null;
      if (e.ToolStrip is MenuStrip) {
        aStyledContent = CXUITheme.ToolStrips.TSMenu.Main;
      }
      else if (e.ToolStrip is StatusStrip) {
        aStyledContent = CXUITheme.ToolStrips.Statusbar.TSStyle;
      }
      else {
        CXTSToolbar tbStyle = GetToolBarStyle(aWinType);
        // For drop-downs other than CXSubToolBar, a toolbar's overflow drop-down uses the overflow
        // style. A drop-down whose first item isn't a ToolStripMenuItem uses the toolbar style.
        // Anything else, including an empty drop-down, uses the menu drop-down style. Only the
        // first item is inspected.
        if (!(e.ToolStrip is CXSubToolBar) && e.ToolStrip is ToolStripDropDown) {
          ToolStripDropDown tsDropDown = e.ToolStrip as ToolStripDropDown;
          if (tsDropDown.OwnerItem is ToolStripOverflowButton) {
            aStyledContent = tbStyle.OverflowDropDown;
          }
          else if (tsDropDown.Items.Count > 0 && !(tsDropDown.Items[0] is ToolStripMenuItem)) {
            aStyledContent = tbStyle.TSStyle;
          }
          else {
            aStyledContent = CXUITheme.ToolStrips.TSMenu.DropDown;
          }
        }
        else {
          aStyledContent = tbStyle.TSStyle;
        }
      }
      return ApplyStyledContent(aStyledContent, e);
    }

    /// <summary>
    /// Draws a one-pixel border, but only around drop-downs. Drop-downs hanging off the main menu,
    /// at any depth, take the border colour of the pressed main-menu item; other drop-downs use the
    /// menu drop-down border colour. No colour means no border and a false result.
    /// </summary>
    public virtual bool DoRenderToolStripBorder(CXToolStripWinType aWinType, ToolStripRenderEventArgs e) {
      bool result = false;
      ToolStripDropDown tsDropDown = e.ToolStrip as ToolStripDropDown;
      if (tsDropDown != null) {
        Color borderColor = Color.Empty;
        if (DropDownIsDescendentOfMainMenu(tsDropDown)) {
          borderColor = CXUITheme.ToolStrips.TSMenu.MainItemPressed.BorderColor;
        }
        else {
          borderColor = GetCXCoreColor(CXUITheme.ToolStrips.TSMenu.DropDownBorderColor);
        }
        
        if (!borderColor.IsEmpty) {
          result = true;
          using (Pen borderPen = new Pen(borderColor)) {
            // GDI+ DrawRectangle covers Width + 1 by Height + 1 pixels, so ReduceRect trims one
            // from each to keep the right and bottom lines inside the bounds.
            e.Graphics.DrawRectangle(borderPen, ReduceRect(e.AffectedBounds));
          }
          // The connected area is filled after the border so the fill covers the border along the
          // edge that meets the owner item.
          DrawDropDownConnectedArea(aWinType, tsDropDown, e);
        }
      }
      return result;
    }
    
    /// <summary>
    /// When the theme asks for status bar separators, draws a vertical line on the right edge of
    /// each item that has text and is not the last item. Returns true whenever separators are
    /// enabled, even for items that get no line.
    /// </summary>
    public virtual bool DoRenderToolStripStatusLabelBackground(CXToolStripWinType aWinType, ToolStripItemRenderEventArgs e) {
      bool result = false;
      if (e.ToolStrip != null && CXUITheme.ToolStrips.Statusbar.DrawSeparator) {
        result = true;
        // Colour fallback order: separator colour, then the status bar style's fore colour, then
        // the item's fore colour, then ControlDark.
        Color separatorColor = GetCXCoreColor(CXUITheme.ToolStrips.Statusbar.SeparatorColor);
        if (separatorColor.IsEmpty) {
          separatorColor = CXUITheme.ToolStrips.Statusbar.TSStyle.ForeColor;
        }
        if (separatorColor.IsEmpty) {
          separatorColor = e.Item.ForeColor;
        }
        if (separatorColor.IsEmpty) {
          separatorColor = CXUITheme.Colors.ControlDark.Value;
        }
        if (!String.IsNullOrEmpty(e.Item.Text)) {
          int itemIndex = e.ToolStrip.Items.IndexOf(e.Item);
          // An item not found in Items gets index -1 and is skipped; the last item is skipped too,
          // so no line closes the bar.
          if (itemIndex >= 0 && itemIndex < e.ToolStrip.Items.Count - 1) {
            // Width - 1 is the item's rightmost pixel column, and the line runs the item's full
            // height.
            int posX = e.Item.Width - 1;
            using (Pen sepPen = new Pen(separatorColor)) {
              e.Graphics.DrawLine(sepPen, posX, 0, posX, e.Item.Height - 1);
            }
          }
        }
      }
      return result;
    }
    
    #region Domiciliated Helper Methods
    
    /// <summary>
    /// Maps a ToolStripButton's state to a toolbar style and returns null for any other item type.
    /// For enabled buttons, pressed wins, then selected, then idle, each of the last two with a
    /// checked variant. For disabled buttons, checked takes priority, so a checked disabled button
    /// uses ItemChecked; otherwise it gets the selected-disabled or disabled style.
    /// </summary>
    private CXStyledBordered GetBorderedItemStyle(ToolStripItem anItem, CXTSToolbar aToolbarStyle) {
      CXStyledBordered borderedStyle = null;
      ToolStripButton tsmButton = anItem as ToolStripButton;
      if (tsmButton != null) {
        if (tsmButton.Enabled) {
          if (tsmButton.Pressed) {
            borderedStyle = aToolbarStyle.ItemPressed;
          }
          else if (tsmButton.Selected) {
            if (tsmButton.Checked) {
              borderedStyle = aToolbarStyle.ItemSelectedChecked;
            }
            else {
              borderedStyle = aToolbarStyle.ItemSelected;
            }
          }
          else {
            if (tsmButton.Checked) {
              borderedStyle = aToolbarStyle.ItemChecked;
            }
            else {
              borderedStyle = aToolbarStyle.Item;
            }
          }
        }
        else {
          if (tsmButton.Checked) {
            borderedStyle = aToolbarStyle.ItemChecked;
          }
          else {
            if (tsmButton.Selected) {
              borderedStyle = aToolbarStyle.ItemSelectedDisabled;
            }
            else {
              borderedStyle = aToolbarStyle.ItemDisabled;
            }
          }
        }
      }
      return borderedStyle;
    }

    /// <summary>
    /// Text and arrow colour for drop-down menu items, read from the menu styles' core fore colours
    /// with selected tested before pressed. The result may be empty, in which case both callers
    /// leave e unchanged.
    /// </summary>
    private Color GetMenuItemForeColor(ToolStripItem tsItem) {
      Color foreClr = Color.Empty;
      if (tsItem.Enabled) {
        if (tsItem.Selected) {
          foreClr = GetCXCoreColor(CXUITheme.ToolStrips.TSMenu.ItemSelected.CoreForeColor);
        }
        else if (tsItem.Pressed) {
          foreClr = GetCXCoreColor(CXUITheme.ToolStrips.TSMenu.ItemPressed.CoreForeColor);
        }
        else {
          foreClr = GetCXCoreColor(CXUITheme.ToolStrips.TSMenu.DropDown.CoreForeColor);
        }
      }
      else {
        if (tsItem.Selected) {
          foreClr = GetCXCoreColor(CXUITheme.ToolStrips.TSMenu.ItemSelectedDisabled.CoreForeColor);
        }
        else {
          foreClr = GetCXCoreColor(CXUITheme.ToolStrips.TSMenu.ItemDisabled.CoreForeColor);
        }
      }
      return foreClr;
    }
    
    /// <summary>
    /// Returns the colour's CoreValue, or its Value while the base style is active. The unset tests
    /// elsewhere in this class read CoreValue directly, whichever style is active.
    /// </summary>
    private Color GetCXCoreColor(CXUIColor aCXColor) {
      Color macOSClr = aCXColor.CoreValue;
      if (CXUITheme.ToolStrips.IsBaseStyleActive) {
        macOSClr = aCXColor.Value;
      }
      return macOSClr;
    }
    
    /// <summary>
    /// Fills e.AffectedBounds with a set style. The colour falls back to the strip's BackColor, and
    /// a visual style of None is painted as Flat, so a style with only a colour still fills. The
    /// angle follows the strip orientation when a strip is present.
    /// </summary>
    private bool ApplyStyledContent(CXStyledContent aStyledContent, ToolStripRenderEventArgs e) {
      bool result = false;
      if (aStyledContent != null && !(aStyledContent.CoreColor.CoreValue.IsEmpty && aStyledContent.CoreForeColor.CoreValue.IsEmpty && aStyledContent.VisualStyle == CXVisualControlStyle.None)) {
        result = true;
        Color clrToFill = aStyledContent.Color;
        CXVisualControlStyle usedVisualStyle = aStyledContent.VisualStyle;
        if (clrToFill.IsEmpty) {
          clrToFill = e.BackColor;
        }
        if (usedVisualStyle == CXVisualControlStyle.None) {
          usedVisualStyle = CXVisualControlStyle.Flat;
        }
        float usedAngle = aStyledContent.Angle;
        if (e.ToolStrip != null) {
          usedAngle = aStyledContent.GetAngle(e.ToolStrip.Orientation);
        }
        CXPaintUtil.StyledFillRectangle(e.Graphics, usedVisualStyle, e.AffectedBounds, clrToFill, aStyledContent.Percentage, usedAngle);
      }
      return result;
    }
    
    /// <summary>
    /// Paints over the whole item with no composite areas.
    /// </summary>
    private bool ApplyBorderItemStyle(CXStyledBordered aBorderedItemStyle, ToolStripItemRenderEventArgs e, CXTSToolbar aToolbarStyle) {
      return ApplyBorderItemStyle(aBorderedItemStyle, e, aToolbarStyle, Rectangle.Empty, null);
    }
    
    /// <summary>
    /// Main painter for item backgrounds; it returns false without drawing for a null or unset
    /// style. When the toolbar has a rounding intensity, grouped toolbars round each item by its
    /// position in its group using the toolbar's intensity. Ungrouped toolbars keep the item's own
    /// rounding, taking a missing intensity from the toolbar and using All for a missing type. An
    /// empty rectangle means the whole item from (0, 0).
    /// </summary>
    private bool ApplyBorderItemStyle(CXStyledBordered aBorderedItemStyle, ToolStripItemRenderEventArgs e, CXTSToolbar aToolbarStyle, Rectangle aRectToStyle, CXCompositePaint aCompositePaint) {
      bool result = false;
      if (aBorderedItemStyle != null && !(aBorderedItemStyle.CoreColor.CoreValue.IsEmpty && aBorderedItemStyle.CoreForeColor.CoreValue.IsEmpty && aBorderedItemStyle.VisualStyle == CXVisualControlStyle.None && aBorderedItemStyle.CoreBorderColor.CoreValue.IsEmpty)) {
        result = true;
        CXStyledBordered.CXRoundedType aRoundedType = aBorderedItemStyle.RoundedType;
        CXStyledBordered.CXRoundedIntens aRoundedLvl = aBorderedItemStyle.RoundedIntens;
        if (aToolbarStyle != null && aToolbarStyle.RoundedIntens != CXStyledBordered.CXRoundedIntens.None) {
          if (aToolbarStyle.BuildItemGroups) {
            aRoundedType = GetGroupRoundedType(aBorderedItemStyle, e);
            aRoundedLvl = aToolbarStyle.RoundedIntens;
          }
          else {
            if (aRoundedLvl == CXStyledBordered.CXRoundedIntens.None) {
              aRoundedLvl = aToolbarStyle.RoundedIntens;
            }
            if (aRoundedType == CXStyledBordered.CXRoundedType.None) {
              aRoundedType = CXStyledBordered.CXRoundedType.All;
            }
          }
        }
        Rectangle usedRectangle = aRectToStyle;
        if (usedRectangle.IsEmpty) {
          usedRectangle = new Rectangle(0, 0, e.Item.Width, e.Item.Height);
        }
        float usedAngle = aBorderedItemStyle.Angle;
        if (e.ToolStrip != null) {
          usedAngle = aBorderedItemStyle.GetAngle(e.ToolStrip.Orientation);
        }
        CXPaintUtil.StyleFillRectangleBordered(e.Graphics, aBorderedItemStyle.VisualStyle, usedRectangle, aBorderedItemStyle.Color, aBorderedItemStyle.Percentage, aBorderedItemStyle.BorderColor, aRoundedType, aRoundedLvl, usedAngle, aCompositePaint);
      }
      return result;
    }
    
    /// <summary>
    /// Builds a composite paint with three areas and hands it to ApplyBorderItemStyle, with the
    /// button style supplying the border and rounding. The areas are the button part in the button
    /// style, the splitter in a flat style filled with the button style's border colour, and the
    /// drop-down part in the drop-down style. Only the button style is checked for being set.
    /// </summary>
    private bool ApplySplitButtonStyles(ToolStripSplitButton aSplitButton, CXTSToolbar aToolbarStyle
      , CXStyledBordered aButtonStyle, CXStyledBordered aDropDownButtonStyle
      , ToolStripItemRenderEventArgs e)
    {
      bool result = false;
      if (!(aButtonStyle.CoreColor.CoreValue.IsEmpty && aButtonStyle.CoreForeColor.CoreValue.IsEmpty && aButtonStyle.VisualStyle == CXVisualControlStyle.None && aButtonStyle.CoreBorderColor.CoreValue.IsEmpty)) {
        result = true;
        CXCompositePaint aCompPaint = null;
        try {
          aCompPaint = new CXCompositePaint();
          aCompPaint.AddNewArea(aSplitButton.ButtonBounds, aButtonStyle);
          // The splitter style is a separate copy, so overriding its colour and visual style
          // leaves aButtonStyle untouched.
          CXStyledBordered gSplitterStyle = new CXStyledBordered(aButtonStyle.CXTheme, true);
          gSplitterStyle.CopyFrom(aButtonStyle);
          gSplitterStyle.CoreColor.CoreValue = gSplitterStyle.BorderColor;
          gSplitterStyle.SetVisualStyle(CXVisualControlStyle.Flat);
          aCompPaint.AddNewArea(aSplitButton.SplitterBounds, gSplitterStyle);
          // The drop-down part sits flush with the item's right edge at row 0: a 32-pixel item
          // with an 11-pixel drop-down part gets x = 21 and width 11.
          Rectangle areaddb = new Rectangle(e.Item.Width - aSplitButton.DropDownButtonBounds.Width, 0, aSplitButton.DropDownButtonBounds.Width, aSplitButton.DropDownButtonBounds.Height);
          aCompPaint.AddNewArea(areaddb, aDropDownButtonStyle);
          ApplyBorderItemStyle(aButtonStyle, e, aToolbarStyle, Rectangle.Empty, aCompPaint);
        }
        finally {
          // L_Dispose runs in finally, so the composite paint is released even if painting throws.
          if (aCompPaint != null) {
            aCompPaint.L_Dispose();
          }
        }
      }
      return result;
    }
    
    /// <summary>
    /// Rounding for grouped toolbars. A run of adjacent button-type items forms a group, rounded on
    /// the left at its first item, on the right at its last, on both sides when it stands alone,
    /// and not at all in between. Being protected virtual, it can be overridden by a subclass.
    /// </summary>
    protected virtual CXStyledBordered.CXRoundedType GetGroupRoundedType(CXStyledBordered aBorderedItemStyle, ToolStripItemRenderEventArgs e) {
      CXStyledBordered.CXRoundedType aRoundedType = CXStyledBordered.CXRoundedType.All;
      bool isFirstGrpItem = IsFirstGrpItem(e);
      bool isLastGrpItem = IsLastGrpItem(e);
      // Right-aligned items are laid out from the right edge inward, so their collection order is
      // mirrored on screen and first and last swap.
      if (e.Item.Alignment == ToolStripItemAlignment.Right) {
        bool swpTmp = isFirstGrpItem;
        isFirstGrpItem = isLastGrpItem;
        isLastGrpItem = swpTmp;
      }
      if (isFirstGrpItem) {
        if (isLastGrpItem) {
          aRoundedType = CXStyledBordered.CXRoundedType.All;
        }
        else {
          aRoundedType = CXStyledBordered.CXRoundedType.Left;
        }
      }
      else if (isLastGrpItem) {
        aRoundedType = CXStyledBordered.CXRoundedType.Right;
      }
      else {
        aRoundedType = CXStyledBordered.CXRoundedType.None;
      }
      return aRoundedType;
    }
    
    /// <summary>
    /// Paints the box behind a checked menu item's image or check mark, 2 pixels larger on each
    /// side: a 16×16 image rectangle at (4, 2) becomes (2, 0, 20, 20). The set test ignores the
    /// fore colour. Returns false for an unset style, which makes DoRenderItemCheck and
    /// DoRenderItemImage return false too.
    /// </summary>
    private bool DrawMenuItemCheckedDecoration(Graphics aGrfx, ToolStripMenuItem aMenuItem, Rectangle anImageRect) {
      bool result = false;
      CXStyledBordered borderedStyle = null;
      if (aMenuItem.Pressed) {
        borderedStyle = CXUITheme.ToolStrips.TSMenu.ItemImageCheckedPressed;
      }
      else if (aMenuItem.Selected) {
        borderedStyle = CXUITheme.ToolStrips.TSMenu.ItemImageCheckedSelected;
      }
      else {
        borderedStyle = CXUITheme.ToolStrips.TSMenu.ItemImageChecked;
      }
      
      if (borderedStyle != null && (!borderedStyle.CoreColor.CoreValue.IsEmpty || borderedStyle.VisualStyle != CXVisualControlStyle.None || !borderedStyle.CoreBorderColor.CoreValue.IsEmpty)) {
        result = true;
        Rectangle usedRectangle = new Rectangle(anImageRect.X - 2, anImageRect.Y - 2, anImageRect.Width + 4, anImageRect.Height + 4);
        CXPaintUtil.StyleFillRectangleBordered(aGrfx, borderedStyle.VisualStyle, usedRectangle, borderedStyle.Color, borderedStyle.Percentage, borderedStyle.BorderColor, borderedStyle.RoundedType, borderedStyle.RoundedIntens, borderedStyle.Angle);
      }
      return result;
    }
    
    /// <summary>
    /// Shrinks width and height by one and keeps the origin, for outlines drawn with DrawRectangle.
    /// </summary>
    private Rectangle ReduceRect(Rectangle aRect) {
      return new Rectangle(aRect.X, aRect.Y, (aRect.Width - 1), (aRect.Height - 1));
    }
    
    /// <summary>
    /// When the drop-down joins its main-menu owner item, fills e.ConnectedArea with the menu
    /// drop-down colour; an empty colour paints nothing.
    /// </summary>
    private void DrawDropDownConnectedArea(CXToolStripWinType aWinType, ToolStripDropDown aTSDropDown, ToolStripRenderEventArgs e) {
      if (DropDownConnectedToOwnerItem(aWinType, aTSDropDown)) {
        Color drwConnectedClr = CXUITheme.ToolStrips.TSMenu.DropDown.Color;
        if (!drwConnectedClr.IsEmpty) {
          using (SolidBrush drwConnectedBrush = new SolidBrush(drwConnectedClr)) {
            e.Graphics.FillRectangle(drwConnectedBrush, e.ConnectedArea);
          }
        }
      }
    }

    /// <summary>
    /// Walks up the owner chain. A drop-down counts when its owner is a ToolStripMenuItem on a
    /// MenuStrip, or on a drop-down that itself counts. A missing owner or a non-menu owner ends
    /// the walk with false.
    /// </summary>
    private bool DropDownIsDescendentOfMainMenu(ToolStripDropDown aTSDropDown) {
      ToolStripItem ddOwnerItm = aTSDropDown.OwnerItem;
      if (ddOwnerItm == null) {
        return false;
      }
      ToolStripMenuItem tsmOwnerItm = ddOwnerItm as ToolStripMenuItem;
      if (tsmOwnerItm == null) {
        return false;
      }
      if (tsmOwnerItm.Owner is MenuStrip) {
        return true;
      }
      ToolStripDropDown ownerAsDropDown = tsmOwnerItm.Owner as ToolStripDropDown;
      if (ownerAsDropDown != null) {
        return DropDownIsDescendentOfMainMenu(ownerAsDropDown);
      }
      return false;
    }

    /// <summary>
    /// Only direct drop-downs of main-menu items connect, and only when the pressed main item's
    /// rounding type is None, OnlyCornered or Top.
    /// </summary>
    private bool DropDownConnectedToOwnerItem(CXToolStripWinType aWinType, ToolStripDropDown aTSDropDown) {
      ToolStripItem ddOwnerItm = aTSDropDown.OwnerItem;
      if (ddOwnerItm == null) {
        return false;
      }
      ToolStripMenuItem tsmOwnerItm = ddOwnerItm as ToolStripMenuItem;
      if (tsmOwnerItm != null) {
        if (tsmOwnerItm.Owner is MenuStrip) {
          return ((CXUITheme.ToolStrips.TSMenu.MainItemPressed.RoundedType == CXStyledBordered.CXRoundedType.None) || (CXUITheme.ToolStrips.TSMenu.MainItemPressed.RoundedType == CXStyledBordered.CXRoundedType.OnlyCornered) || (CXUITheme.ToolStrips.TSMenu.MainItemPressed.RoundedType == CXStyledBordered.CXRoundedType.Top));
        }
        else {
          return false;
        }
      }
      return false;
    }
    
    /// <summary>
    /// Returns null for any window type other than Main, SubWin and Editor; most callers test for
    /// null and then draw nothing.
    /// </summary>
    private CXTSToolbar GetToolBarStyle(CXToolStripWinType aWinType) {
      CXTSToolbar tbStyle = null;
      switch (aWinType) {
        case CXToolStripWinType.Main:
          tbStyle = CXUITheme.ToolStrips.MainToolbar;
          break;
        case CXToolStripWinType.SubWin:
          tbStyle = CXUITheme.ToolStrips.SubWinToolbar;
          break;
        case CXToolStripWinType.Editor:
          tbStyle = CXUITheme.ToolStrips.EditorToolbar;
          break;
      }
      return tbStyle;
    }

    /// <summary>
    /// True unless an earlier button-type neighbour joins the item's group. It scans back to the
    /// nearest visible item with the same alignment. If that item is on the same side of the
    /// overflow and isn't always-overflow, the result is whether it is not a ToolStripButton,
    /// ToolStripDropDownButton or ToolStripSplitButton. For [Button A, Button B, Separator, Button
    /// C], B is not first but C is. Vertical strips and always-overflow items always count as
    /// first.
    /// </summary>
    private bool IsFirstGrpItem(ToolStripItemRenderEventArgs e) {
      bool result = true;
      if (e.ToolStrip != null && e.ToolStrip.Orientation == Orientation.Horizontal && e.Item.Overflow != ToolStripItemOverflow.Always) {
        bool isOnOvrFlow = e.Item.IsOnOverflow;
        ToolStripItemAlignment itemAlign = e.Item.Alignment;
        int itemIndex = e.ToolStrip.Items.IndexOf(e.Item);
        for (int i = itemIndex - 1; i >= 0; i--) {
          ToolStripItem prevItem = e.ToolStrip.Items[i];
          if (prevItem.Alignment == itemAlign && prevItem.Visible) {
            if (prevItem.IsOnOverflow == isOnOvrFlow) {
              if (prevItem.Overflow != ToolStripItemOverflow.Always) {
                // Drop-down and split buttons don't derive from ToolStripButton, so all three
                // types are listed.
                result = (!(prevItem is ToolStripButton) && !(prevItem is ToolStripDropDownButton) && !(prevItem is ToolStripSplitButton));
              }
            }
            // Only the nearest visible item with the same alignment is examined; items beyond it
            // never matter.
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Mirror of IsFirstGrpItem, scanning forward to the nearest visible item with the same
    /// alignment. An item with no such neighbour counts as last.
    /// </summary>
    private bool IsLastGrpItem(ToolStripItemRenderEventArgs e) {
      bool result = true;
      if (e.ToolStrip != null && e.ToolStrip.Orientation == Orientation.Horizontal && e.Item.Overflow != ToolStripItemOverflow.Always) {
        bool isOnOvrFlow = e.Item.IsOnOverflow;
        ToolStripItemAlignment itemAlign = e.Item.Alignment;
        int itemIndex = e.ToolStrip.Items.IndexOf(e.Item);
        for (int i = itemIndex + 1; i < e.ToolStrip.Items.Count; i++) {
          ToolStripItem nxtItem = e.ToolStrip.Items[i];
          if (nxtItem.Alignment == itemAlign && nxtItem.Visible) {
            if (nxtItem.IsOnOverflow == isOnOvrFlow) {
              if (nxtItem.Overflow != ToolStripItemOverflow.Always) {
                result = (!(nxtItem is ToolStripButton) && !(nxtItem is ToolStripDropDownButton) && !(nxtItem is ToolStripSplitButton));
              }
            }
            break;
          }
        }
      }
      return result;
    }
    
    /// <summary>
    /// Item-local rectangle for the overflow button fill. A 16×22 button on a horizontal strip
    /// gives (3, 0, 13, 22); a 22×16 button on a vertical strip gives (0, 3, 22, 13).
    /// </summary>
    internal Rectangle GetOverflowButtonArea(ToolStripItemRenderEventArgs e) {
      int pad = CYREZA_TOOLBARSEPARATOR_PAD;
      int x = 0;
      int y = 0;
      int width = e.Item.Width;
      int height = e.Item.Height;
      // The overflow button area leaves CYREZA_TOOLBARSEPARATOR_PAD pixels free on the side
      // facing the other items: the left on a horizontal strip, the top on a vertical one.
      if (e.ToolStrip.Orientation == Orientation.Horizontal) {
        x += pad;
        width -= pad;
      }
      else {
        y += pad;
        height -= pad;
      }
      return new Rectangle(x, y, width, height);
    }
    #endregion
  }
}
