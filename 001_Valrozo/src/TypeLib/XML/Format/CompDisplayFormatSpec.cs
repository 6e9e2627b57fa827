/*
 * Display variant of the component format spec. When a font or color is not set, it asks the
 * display spec of the parent component, and at the root it falls back to the theme defaults in the
 * base class. Because ApplyFormat always returns true here, a spec's own values apply to any
 * component whose lookup reaches it, not only to the component that owns it.
 */
using System.Drawing;
using Valrozo.Model;
using Valrozo.CYREZA.Theme;

using Valrozo.TypeLib.XML.Format;

namespace Valrozo.TypeLib.XML.Format {
  public class CompDisplayFormatSpec : CompFormatSpec {

    // ---------------------------------------------
    public CompDisplayFormatSpec(CompFormatSpecSet aUIFormats) : base(aUIFormats) {
      L_Init();
    }

    // ---------------------------------------------
    public override void L_Dispose() {
      base.L_Dispose();
    }
    // ---------------------------------------------
    private void L_Init() {
    }
    // ---------------------------------------------
    protected override string GetInheritedFontName(Component anOriComp, Component aComp) {
      Component parent = aComp.Parent;
      if (parent != null) {
        // Passes the original component along, so the lookup climbs the ancestors until one has a
        // font name or the root is reached.
        return parent.UIFormatSpecs.DisplayFormatSpec.GetFontName(anOriComp, parent);
      } else {
        return base.GetInheritedFontName(anOriComp, aComp);
      }
    }
    // ---------------------------------------------
    protected override float GetInheritedFontSize(Component anOriComp, Component aComp) {
      Component parent = aComp.Parent;
      if (parent != null) {
        return parent.UIFormatSpecs.DisplayFormatSpec.GetFontSize(anOriComp, parent);
      } else {
        return base.GetInheritedFontSize(anOriComp, aComp);
      }
    }
    // ---------------------------------------------
    internal override float GetBaseAbsFontSize(DataFile aDataComp) {
      // Starts from the base result and then applies the data file's own display font size through
      // CalcFontSize: an absolute size replaces it and a relative one goes through
      // FontSize.GetSize.
      float ret = base.GetBaseAbsFontSize(aDataComp);
      CompDisplayFormatSpec dfs = aDataComp.UIFormatSpecs.DisplayFormatSpec;
      ret = CalcFontSize(dfs, ret);
      return ret;
    }
    // ---------------------------------------------
    protected override FontStyle GetInheritedFontStyle(Component anOriComp, Component aComp) {
      Component parent = aComp.Parent;
      if (parent != null) {
        return parent.UIFormatSpecs.DisplayFormatSpec.GetFontStyle(anOriComp, parent);
      } else {
        return base.GetInheritedFontStyle(anOriComp, aComp);
      }
    }
    // ---------------------------------------------
    internal Color GetInheritedBackColor(Component aComp) {
      Color ret = Color.Empty;
      if (HasBackColor) {
        ret = BackColor;
      } 
      // Color.Empty also counts as unset, so a spec explicitly set to Color.Empty still takes its
      // parent's color.
      if (ret == Color.Empty) {        
        Component parent = aComp.Parent;
        if (parent != null) {
          ret = parent.UIFormatSpecs.DisplayFormatSpec.GetInheritedBackColor(parent);
        }
      }
      // Stays Color.Empty when neither this spec nor any ancestor's spec supplies a color.
      return ret;
    }
    // ---------------------------------------------
    internal Color GetInheritedForeColor(Component aComp) {
      Color ret = Color.Empty;
      if (HasForeColor) {
        ret = ForeColor;
      } 
      if (ret == Color.Empty) {        
        Component parent = aComp.Parent;
        if (parent != null) {
          ret = parent.UIFormatSpecs.DisplayFormatSpec.GetInheritedForeColor(parent);
        }
      }
      return ret;
    }
    // ---------------------------------------------
    protected override bool ApplyFormat(Component anOriComp, Component aCheckComp) {
      return true;
    }

  }
}
