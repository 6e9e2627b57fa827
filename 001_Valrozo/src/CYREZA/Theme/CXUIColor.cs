/*
 * Resolves one theme color through three layers: a user override, a theme-assigned value, and a
 * standard value computed from the color's type and the active toolstrip style. Value falls back
 * to ValueCyreza when the override is empty, and ValueCyreza falls back to InternalStandardValue.
 * That lookup reads other colors from the owning theme, and they resolve the same way. Only a
 * changed Value assignment notifies the theme. CoreValue, ResetToStandards and CopyFrom change
 * state silently.
 */
using System.Drawing;

namespace Valrozo.CYREZA.Theme
{
  /// <summary>
  /// A CYREZA Special Theme Color
  /// </summary>
  public class CXUIColor
  {
    /// <summary>
    /// Owning theme, used both for change notification and for looking up sibling colors in the
    /// standard-value switch.
    /// </summary>
    private CXUITheme m_theme;
    private StnColorType m_cyrezaType;
    /// <summary>
    /// Middle layer, set internally. When it is empty, the computed standard value is used.
    /// </summary>
    private Color m_valueCyreza;
    /// <summary>
    /// User override; when it is empty ValueCyreza is used.
    /// </summary>
    private Color m_value;

    //-----------------------------------------
    // public section
    //-----------------------------------------

    //-----------------------------------------
    // constructor
    public CXUIColor(CXUITheme aTheme)
    {
      m_theme = aTheme;
      // A new color has type None and empty layers, so Value yields Color.Empty: the override is
      // empty, the middle layer is empty, and the None case returns the empty m_valueCyreza.
      L_Init();
    }

    //-----------------------------------------
    // internal section
    //-----------------------------------------

    //-----------------------------------------
    // methods
    internal void L_Dispose()
    {
      // After this, a changing Value assignment, or a standard lookup for any type but None,
      // dereferences a null theme.
      if (m_theme != null)
        m_theme = null;
    }

    /// <summary>
    /// Initialisiert dieses Objekt
    /// </summary>
    private void L_Init()
    {
      m_cyrezaType = StnColorType.None;
      m_valueCyreza = System.Drawing.Color.Empty;
      m_value = System.Drawing.Color.Empty;
    }

    //-----------------------------------------
    // properties
    internal StnColorType CyrezaType
    {
      get { return m_cyrezaType; }
      // Changing the type changes what Value resolves to, but it raises no change event.
      set { m_cyrezaType = value; }
    }
    public Color ValueCyreza
    {
      get
      {
        // IsEmpty is true only for Color.Empty, so an assigned fully transparent ARGB color still
        // counts as set.
        if (m_valueCyreza.IsEmpty)
          return InternalStandardValue;
        else
          return m_valueCyreza;
      }
      internal set
      {
        m_valueCyreza = value;
      }
    }

    public Color Value
    {
      get
      {
        if (m_value.IsEmpty)
          return ValueCyreza;
        else
          return m_value;
      }
      set
      {
        // Color equality also compares named-color identity, so Color.Red replacing
        // Color.FromArgb(255, 0, 0) counts as a change and fires the event.
        if (m_value != value)
        {
          // Stored before firing, so handlers that read Value see the new color. Assigning
          // Color.Empty clears the override and also fires.
          m_value = value;
          m_theme.FireColorsChangedEvent();
        }
      }
    }



    /// <summary>
    /// returns the colors value
    /// </summary>
    internal Color CoreValue
    {
      // Raw override with no fallback: Empty when unset. Unlike Value, the setter raises no event.
      get { return m_value; }
      set { m_value = value; }
    }

    //-----------------------------------------
    // internal methods

    /// <summary>
    /// resets us to our standards
    /// </summary>
    internal void ResetToStandards()
    {
      // Clears only the override. The theme-assigned value and the type stay, and no event is
      // raised, so listeners are not told that Value may have changed.
      m_value = Color.Empty;
    }
    /// <summary>
    /// copies the the colors from their source
    /// </summary>
    /// <param name="aSource"></param>
    public void CopyFrom(CXUIColor aSource)
    {
      // Copies the raw layers, not resolved colors. m_theme is not copied, so standard values
      // still resolve against this instance's own theme. No event fires.
      m_value = aSource.m_value;
      m_valueCyreza = aSource.m_valueCyreza;
      m_cyrezaType = aSource.m_cyrezaType;
    }

    /// <summary>
    /// returns the intern "standard" color value
    /// </summary>
    private Color InternalStandardValue
    {
      get
      {
        Color rtn = System.Drawing.Color.Empty;
        // Most types pick a classic color or a modern one depending on IsClassicStyle. Types
        // without a case leave rtn as Color.Empty. For example, MenuBack under classic style
        // returns InstColors.Control.Value, which may itself fall through its own layers.
        switch (m_cyrezaType)
        {
          // For None this is m_valueCyreza itself, which is empty at this point, so the result
          // is Color.Empty.
          case StnColorType.None:   // we (me) have that color set (that means our given default)
            rtn = m_valueCyreza;
            break;
          case StnColorType.MenuBack:
            if (IsClassicStyle)
            {
              rtn = m_theme.InstColors.Control.Value;
            }
            else
            {
              rtn = m_theme.InstColors.MenuModern.Value;
            }
            break;
          case StnColorType.MenuFore: // control text color
            if (IsClassicStyle)
            {
              rtn = m_theme.InstColors.ControlText.Value;
            }
            else
            {
              rtn = m_theme.InstColors.MenuModernText.Value; ;
            }
            break;
          case StnColorType.MenuSeparator:
            if (IsClassicStyle)
            {
              rtn = m_theme.InstColors.ControlDark.Value;
            }
            else
            {
              rtn = m_theme.InstColors.MenuModernSeparator.Value;
            }
            break;
          case StnColorType.ItemSelectedBack:
            if (IsClassicStyle)
            {
              rtn = m_theme.InstColors.Highlight.Value;
            }
            else
            {
              rtn = m_theme.InstColors.WinMinControlMinHighlight;
            }
            break;
          case StnColorType.ItemSelectedFore:
            if (IsClassicStyle)
            {
              rtn = m_theme.InstColors.HighlightText.Value;
            }
            else
            {
              rtn = m_theme.InstColors.MenuModernText.Value;
            }
            break;
          case StnColorType.ItemDisBack:
            if (IsClassicStyle)
            {
              rtn = m_theme.InstColors.Control.Value;
            }
            else
            {
              rtn = m_theme.InstColors.MenuModern.Value; ;
            }
            break;
          case StnColorType.ItemDisFore:
            if (IsClassicStyle)
            {
              rtn = m_theme.InstColors.ControlDark.Value;
            }
            else
            {
              rtn = m_theme.InstColors.MenuModernTextDisabled;
            }
            break;
          case StnColorType.ItemSelectedDisBack:
            if (IsClassicStyle)
            {
              rtn = m_theme.InstColors.Highlight.Value;
            }
            else
            {
              rtn = m_theme.InstColors.MenuModern.Value;
            }
            break;
          case StnColorType.ItemSelectedDisFore:
            if (IsClassicStyle)
            {
              rtn = m_theme.InstColors.ControlDarkDark.Value;
            }
            else
            {
              rtn = m_theme.InstColors.MenuModernTextDisabled;
            }
            break;
          case StnColorType.ItemSelectedBorder:
            if (IsClassicStyle)
            {
              // Several classic-style cases (selected border, image margin, checked back and
              // border) yield Color.Empty, and so does ImageSelectedFore under modern style. Value
              // then returns Empty too, unless a higher layer is set.
              rtn = Color.Empty;
            }
            else
            {
              rtn = m_theme.InstColors.Highlight.Value;
            }
            break;
          case StnColorType.ImageMargin:
            if (IsClassicStyle)
            {
              rtn = Color.Empty;
            }
            else
            {
              rtn = m_theme.InstColors.WinLittleControl;
            }
            break;
          case StnColorType.ImageCheckedBack:
            if (IsClassicStyle)
            {
              rtn = Color.Empty;
            }
            else
            {
              rtn = m_theme.InstColors.HighlightMinWin;
            }
            break;
          case StnColorType.ImageCheckedBorder:
            if (IsClassicStyle)
            {
              rtn = Color.Empty;
            }
            else
            {
              rtn = m_theme.InstColors.Highlight.Value;
            }
            break;
          case StnColorType.ImageSelectedFore:
            if (IsClassicStyle)
            {
              rtn = m_theme.InstColors.HighlightText.Value;
            }
            else
            {
              rtn = Color.Empty;
            }
            break;
          case StnColorType.GenCtlSelBack:
            if (IsClassicStyle)
            {
              rtn = m_theme.InstColors.Menu.Value;
            }
            else
            {
              rtn = m_theme.InstColors.WinMinControlMinMinHighlight;
            }
            break;
          case StnColorType.GenCtlSelFore:
            if (IsClassicStyle)
            {
              rtn = m_theme.InstColors.MenuText.Value;
            }
            else
            {
              rtn = m_theme.InstColors.MenuModernText.Value;
            }
            break;
          // Both branches return Highlight, so the style has no effect on this type.
          case StnColorType.GenCtlSelBorder:
            if (IsClassicStyle)
            {
              rtn = m_theme.InstColors.Highlight.Value;
            }
            else
            {
              rtn = m_theme.InstColors.Highlight.Value;
            }
            break;
        }
        // An Empty result here propagates unchanged through ValueCyreza and Value.
        return rtn;
      }
    }

    private bool IsClassicStyle
    {
      get
      {
        // Evaluated on every lookup rather than cached, so switching the toolstrip style changes
        // every standard-derived color at once without touching this object.
        return m_theme.InstToolStrips.IsSystemOrBaseStyleActive;
      }
    }
  }
}
