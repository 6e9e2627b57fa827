/*
 * Draws menu rows for font names, adding a short sample text rendered in the named font after the
 * usual menu content. Sizing takes the base menu size with the submenu column forced hidden, then
 * makes room for the sample. Painting draws the base row and then places the sample. The two
 * static fields are shared by every instance and only ever grow: one holds the widest base row
 * seen, the other the widest sample. Together they line the samples up in one column. Painting
 * uses the left position that sizing set, so rows need to be measured before they are painted.
 */
using System;
using System.Drawing;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.Menu;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Theme;

using Valrozo.TypeLib.XML.Format;

namespace Valrozo.TypeLib.XML.Renderer {
  /**
    * <p>Provides a font name render which is similar to menu item render but shows very simple 
    * in-place previews of the related font.</p>
    */
  public class CxFontNameRenderer : CXMenuItemRenderer {
    #region Constructor section ---------------------------------

    /**
      * <p>Creates a new instance of this class.</p>
      * 
      * @param aReferredType The allowed value type for this renderer.
      */
    public CxFontNameRenderer(Type aReferredType) : base(aReferredType) {
      // Loads the sample text from resources; the base constructor has already run its own L_Init.
      L_Init();
    }

    private void L_Init() {
      m_sampleText = CXResMan.RM.GetString("cmdEdFontSampleText");
    }
    #endregion -------------------------------------------------

    #region Instance specific data ...............................

    private string m_sampleText;
    /// <summary>
    /// The shared x position where samples start; it grows to the widest base row measured so far
    /// and is never reset here.
    /// </summary>
    private static int sm_sampleTextLeftPos = 0;
    /// <summary>
    /// The widest sample measured so far, plus text spacing, shared by all rows.
    /// </summary>
    private static int sm_maxWidthSampleText = 0;
    #endregion ....................... Instance specific data
        
    #region ICxGenericCommandRenderer Member .........................

    public override object Clone() {
      // The inherited CloneContent copies the hide flag, and the new instance loads its own sample
      // text in its constructor.
      CxFontNameRenderer gc = new CxFontNameRenderer(ReferredType);
      CloneContent(gc);
      return gc;
    }
    #endregion

    #region Common methods ...................................
    /// <summary>
    /// Überschrieben.
    /// </summary>
    public override Size L_PreferredSize {
      get { 
        // Passing true hides the submenu column whatever the instance flag says.
        Size prefSize = GetMenuItemPrefSize(true); // Deactivate appearance of submenu column (og 14)
        CXPassiveCommand passCmd = CommandElement as CXPassiveCommand; 
        // Separators and categories keep the base size; any other command is treated as a font
        // name through its Text.
        if (passCmd == null) { // -- then generic command ..
          using (Graphics grfx = CreateGraphics()) {
            using (Font font = CXFonts.GetFont(CommandElement.Text, CXUITheme.Fonts.AppMenuFont.SizeInPoints)) {
              if (prefSize.Width > sm_sampleTextLeftPos) sm_sampleTextLeftPos = prefSize.Width;
                                  
              using (StringFormat sf = new StringFormat(StringFormat.GenericTypographic)) {
                SizeF sampleSize = grfx.MeasureString(m_sampleText, font, 1000, sf);
                      
                // Adds 4 pixels of padding, so a sample 15.2 high gives 16 + 4 = 20; the row only
                // grows when this is taller.
                int fontHeight = 4 + (int) Math.Ceiling(sampleSize.Height);
                int fontTextDist = CXMenuPainter.Inst.StnTextDist;
                int fontWidth  = (int) Math.Ceiling(sampleSize.Width) + fontTextDist;
                if (fontWidth > sm_maxWidthSampleText) sm_maxWidthSampleText = fontWidth;
                      
                if (fontHeight > prefSize.Height) prefSize.Height = fontHeight;
                // Adds the widest sample so far, not this row's own. For example, base width 120
                // with samples of 80 and 95 seen gives 215.
                prefSize.Width += sm_maxWidthSampleText;
              } // finally Dispose des StringFormat-Objektes
            } 
          }
        }
        return prefSize;
      }
    }

    /// <summary>
    /// Überschrieben.
    /// </summary>
    protected override void  L_PaintContent(Graphics aGrfx, Rectangle aRect) {
      // Hides the submenu column here too, matching the sizing in L_PreferredSize.
      InnerPaintMenuContent(aGrfx, aRect, true); // Deactivate appearance of submenu column (og 14)
      CXPassiveCommand passCmd = CommandElement as CXPassiveCommand; 
      if (passCmd == null) { // -- then generic command ..
        using (Font font = CXFonts.GetFont(CommandElement.Text, CXUITheme.Fonts.AppMenuFont.SizeInPoints)) {
          using (StringFormat sf = new StringFormat(StringFormat.GenericTypographic)) {
            SizeF sampleSize = aGrfx.MeasureString(m_sampleText, font, 1000, sf);
                    
            // Centres the sample vertically. For example, Top 10, Height 24 and sample height 15.3
            // (16 after rounding up) give 10 + 12 - 8 = 14.
            int fontTop    = aRect.Top + aRect.Height / 2 - (int) Math.Ceiling(sampleSize.Height) / 2;
                    
            // The left edge is the shared absolute position, not offset by aRect.X, and the width
            // is whatever remains to its right.
            Rectangle fontRect = new Rectangle(sm_sampleTextLeftPos, fontTop, 
                                               aRect.Width - sm_sampleTextLeftPos, (int) Math.Ceiling(sampleSize.Height)
                                               );
                                    
            sf.Alignment = StringAlignment.Near;
            // The brush follows the hot state, so the sample matches the row's highlight.
            Brush strBrush = CXMenuPainter.Inst.GetStnTextBrush(IsHotCell, true);
            aGrfx.DrawString(m_sampleText, font, strBrush, fontRect, sf);
          } // finally Dispose des StringFormat-Objektes
        } 
      }
    }
    #endregion .................................. Common methods 

  }
}
