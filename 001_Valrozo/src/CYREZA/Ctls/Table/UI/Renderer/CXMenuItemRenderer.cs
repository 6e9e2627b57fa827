/*
 * Renders one table cell that holds a command element as a menu row. L_Prepare stores the cell
 * value as the current command and takes its text. L_PreferredSize and L_PaintContent then branch
 * on the command's runtime type: separator, category, generic command or command group. Both hand
 * the measuring and drawing to the shared CXMenuPainter instance, and both pass the
 * HideSubMenuColumn flag to each painter call. Because m_cmdEl is set only in L_Prepare, size and
 * paint always reflect the row that was prepared last.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.Menu;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Ctls.Table.UI.Renderer {
  /**
    * <p>Provides a special cell renderer which is optimised to paint CXGenericCommand object releveant 
    * for main menu and context menu processing.</p>
    */
  public class CXMenuItemRenderer : CXDefaultCellRenderer {
    #region Constructor section ---------------------------------
    
    /**
      * <p>Creates a new instance of this class.</p>
      */
    public CXMenuItemRenderer(Type aReferredType) : base(aReferredType) {
      // With the standard double-click style off, WinForms raises no DoubleClick event for this
      // control, so each of two quick clicks arrives as its own Click.
      SetStyle(ControlStyles.StandardDoubleClick, false);
      
      // L_Init centres the text horizontally, starts with no command, and leaves the submenu
      // column shown.
      L_Init();
    }

    protected override void Dispose( bool disposing ) {
      if( disposing ) {
      }
      base.Dispose( disposing );
    }    

    public override void L_Dispose() {
      // The guard keeps a second call from repeating the release; clearing m_cmdEl drops the
      // reference to the last prepared command.
      if (!L_IsDisposed) {
        base.L_Dispose();

        m_cmdEl = null;
      }
    }

    private void L_Init() {
      this.HorizAlign = StringAlignment.Center;
      m_cmdEl = null;
      m_hideSubMenuColumn = false;
    }
    #endregion --------------------------------------------------
    
    #region ICxGenericCommandRenderer Member .........................

    public override object Clone() {
      // The clone gets the same referred type, and CloneContent then copies the base state plus
      // the hide flag.
      CXMenuItemRenderer gc = new CXMenuItemRenderer(ReferredType);
      CloneContent(gc);
      return gc;
    }

    protected override void CloneContent(CXGenCellRenderer aGenCellRend) {
      base.CloneContent(aGenCellRend);

      // The cast holds for copies made by Clone here; any other target type would throw
      // InvalidCastException.
      CXMenuItemRenderer gc = (CXMenuItemRenderer)aGenCellRend;
      gc.HideSubMenuColumn = this.m_hideSubMenuColumn;
    }
    #endregion
    
    #region Instance specific data..............................
        
    /// <summary>
    /// The command of the most recently prepared row; it is null until L_Prepare runs and again
    /// after L_Dispose.
    /// </summary>
    private CXCommandElement m_cmdEl;

    private bool m_hideSubMenuColumn;
    #endregion Instance specific data
    
    #region Common methods ...........................................
    /**
      * <p>Returns the associated command.</p>
      */
    public CXCommandElement CommandElement {
      get { return m_cmdEl;}
    }
    
    /**
      * <p>An optional feature. Controls if an existing submenu column will be leaved empty.</p>
      */
    public bool HideSubMenuColumn {
      get {return m_hideSubMenuColumn;}
      set {m_hideSubMenuColumn = value;}
    }
    
    /**
      * <p>Simulates a mouse click event to this cell.</p>
      */
    public void PerformClick() {
      // A disabled cell ignores the simulated click.
      if (Enabled) OnClick(EventArgs.Empty);
    }
    
    public override Size L_PreferredSize {
      get { 
        return GetMenuItemPrefSize(m_hideSubMenuColumn);
      }
    }
    
    /// <summary>
    /// Returns Size.Empty when the command is null or of an unsupported type. Passive commands are
    /// tested first: separators get a fixed size, and categories measure their text.
    /// </summary>
    protected Size GetMenuItemPrefSize(bool hideSubMenuColumn) {
      Size prefSize = Size.Empty;
      
      using (Graphics grfx = CreateGraphics()) {
        CXPassiveCommand passCmd = m_cmdEl as CXPassiveCommand; 
        if (passCmd != null) { // Erst prüfen ob passiv
          CXManSepCommand sepCmd = passCmd as CXManSepCommand;
          if (sepCmd != null) {
            prefSize = CXMenuPainter.Inst.GetSeparatorPrefSize();
          } else {
            CXCategoryCommand catCmd = passCmd as CXCategoryCommand;
            if (catCmd != null) {
              prefSize = CXMenuPainter.Inst.GetCategoryItemPrefSize(grfx, catCmd.Text, hideSubMenuColumn);
            }
          } // else - passCmd unsupported type
        } else { // Generelles Kommando
          CXGenericCommand genCmd = m_cmdEl as CXGenericCommand;
          if (genCmd != null) {
            string shCutStr = genCmd.ShortCutStr; 
            prefSize = CXMenuPainter.Inst.GetSubItemPrefSize(grfx, Text, shCutStr, hideSubMenuColumn);
            // A shortcut widens the row by half its height. For example, height 20 adds 10, while
            // height 21 gives 10.5, which Math.Round's default to-even rounding turns into 10.
            if (shCutStr.Length > 0) 
              prefSize.Width+=(int)Math.Round(prefSize.Height / 2f);
          } else {
            CXCommandGroup cmd = m_cmdEl as CXCommandGroup;
            if (cmd != null) {
              prefSize = CXMenuPainter.Inst.GetSubItemPrefSize(grfx, Text, null, hideSubMenuColumn);
              // A group marked Extended gets extra width for the submenu area.
              if (cmd.Extended) prefSize.Width+=CXMenuPainter.Inst.GetSubMenuAreaPrefWidth();
            }
          }
        }

        return prefSize;
      }
    }

    public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell) {
      base.L_Prepare(aTableView, aRowIndex, aColumnIndex, isHotCell);
      
      // The cast throws if the cell value is not a CXCommandElement. Setting Text from the command
      // keeps the Text used later by sizing and painting in step with this row.
      m_cmdEl = (CXCommandElement)CellValue;
      L_SetText(m_cmdEl.Text);
    }
    
    protected override void  L_PaintContent(Graphics aGrfx, Rectangle aRect) {
      InnerPaintMenuContent(aGrfx, aRect, m_hideSubMenuColumn);
    }
    
    /// <summary>
    /// Uses the same type order as GetMenuItemPrefSize, so the painted content matches the measured
    /// size.
    /// </summary>
    protected void InnerPaintMenuContent(Graphics aGrfx, Rectangle aRect, bool hideSubMenuColumn) {
      CXPassiveCommand passCmd = m_cmdEl as CXPassiveCommand; 
      if (passCmd != null) { // B) Erst prüfen ob passiv
        CXManSepCommand sepCmd = passCmd as CXManSepCommand;
        if (sepCmd != null) {
          CXMenuPainter.Inst.DrawSeperator(aGrfx, aRect);
        } else {
          CXCategoryCommand catCmd = passCmd as CXCategoryCommand;
          if (catCmd != null) {
            CXMenuPainter.Inst.DrawCategory(aGrfx, aRect, catCmd.Text, hideSubMenuColumn);
          }
        } // else - passCmd unsupported type
      } else { // B) Next; Generelles Kommando
        CXGenericCommand genCmd = m_cmdEl as CXGenericCommand;
        if (genCmd != null) {
          // The drawn shortcut text comes from the painter's translation of Shortcut, and no
          // submenu glyph is drawn for generic commands.
          string shcutStr = CXMenuPainter.Inst.TranslateShortCut(genCmd.Shortcut); 
          PaintSubItem(aGrfx, aRect, genCmd, Text, shcutStr, false, hideSubMenuColumn);
        } else {
          CXCommandGroup cmd = m_cmdEl as CXCommandGroup;
          if (cmd != null) {
            // A group is drawn with no check mark, image or shortcut; its Extended flag controls
            // the submenu glyph.
            CXMenuPainter.Inst.DrawSubItem(aGrfx, aRect, IsHotCell, cmd.isEnabled(), false, null, Text, null, cmd.Extended, hideSubMenuColumn);
          }
        }
      }
    }
    
    /// <summary>
    ///   Hilfsmethode ..
    /// </summary>
    protected virtual void PaintSubItem(Graphics aGrfx, Rectangle aRect, CXGenericCommand aCmdGen, String aText, string aShCutStr, 
                                        bool withSubMenuGlyph, bool hideSubMenuColumn) {
      // Subclasses can override this to change how generic commands are drawn; hot, enabled and
      // checked states are forwarded.
      CXMenuPainter.Inst.DrawSubItem(aGrfx, aRect, this.IsHotCell, aCmdGen.isEnabled(), aCmdGen.Checked, 
                                  aCmdGen.ImageName, aText, aShCutStr, withSubMenuGlyph, hideSubMenuColumn);
    }

    /// <summary>
    /// Left empty so that menu rows show no selection marker or focus rectangle.
    /// </summary>
    protected override void PaintMarkerOrFocusRect(Graphics aGrfx, Rectangle aRect) {
      //-- nop --
    }   
    #endregion .................................. Common methods 
  }
}
