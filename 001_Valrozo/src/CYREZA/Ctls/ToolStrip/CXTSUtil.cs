/*
 * Adjusts WinForms ToolStrip items: one helper maps a TSItemDisplayStyle onto the item's
 * DisplayStyle and TextImageRelation, and the other fixes the size of image items when the strip's
 * image height is 16.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
namespace Valrozo.CYREZA.Ctls.ToolStrip {
  public class CXTSUtil {
    private CXTSUtil() {
    }
    /// <summary>
    /// Only buttons and drop-down items are changed; any other item, or an enum value with no case,
    /// is left as it was. The two ImageAndText choices differ only in TextImageRelation.
    /// </summary>
    public static void SetItemDisplayStyle(ToolStripItem aTSItem,TSItemDisplayStyle aDisplayStyle) {
      if (aTSItem is ToolStripButton || aTSItem is ToolStripDropDownItem) {
        switch (aDisplayStyle) {
        case TSItemDisplayStyle.None:
          aTSItem.DisplayStyle=ToolStripItemDisplayStyle.None;
          break;
        case TSItemDisplayStyle.Text:
          aTSItem.DisplayStyle=ToolStripItemDisplayStyle.Text;
          break;
        case TSItemDisplayStyle.Image:
          aTSItem.DisplayStyle=ToolStripItemDisplayStyle.Image;
          break;
        case TSItemDisplayStyle.ImageAndTextBottom:
          aTSItem.DisplayStyle=ToolStripItemDisplayStyle.ImageAndText;
          aTSItem.TextImageRelation=TextImageRelation.ImageAboveText;
          break;
        case TSItemDisplayStyle.ImageAndTextRight:
          aTSItem.DisplayStyle=ToolStripItemDisplayStyle.ImageAndText;
          aTSItem.TextImageRelation=TextImageRelation.ImageBeforeText;
          break;
        }
      }
    }
    private static int STN_TSBTN_MINEXT=23;
    /// <summary>
    /// At a 16-pixel image height, each image item except anExcludeItem gets AutoSize off and size
    /// (max(23, preferred width), 23): a preferred width of 18 gives 23x23, and 40 gives 40x23. At
    /// any other height AutoSize is turned on.
    /// </summary>
    public static void SetItemPadding(System.Windows.Forms.ToolStrip aToolStrip,ToolStripItem anExcludeItem) {
      if (aToolStrip.Items.Count>0) {
        bool bSetMinHeight=(aToolStrip.ImageScalingSize.Height==16);
        int iInherWidth,iMinW;
        foreach (ToolStripItem anItem in aToolStrip.Items) {
          if (anItem!=anExcludeItem && anItem.Image!=null) {
            iInherWidth=anItem.GetPreferredSize(aToolStrip.ClientRectangle.Size).Width;
            iMinW=Math.Max(STN_TSBTN_MINEXT,iInherWidth);
            anItem.AutoSize=!bSetMinHeight;
            if (bSetMinHeight) {
              anItem.Size=new Size(iMinW,STN_TSBTN_MINEXT);
            }
          }
        }
      }
    }
  }
}
