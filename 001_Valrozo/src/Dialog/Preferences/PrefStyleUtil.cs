/*
 * Static helpers for the preferences dialog that fill combo boxes with localized entries for
 * visual control styles, border rounding intensity and border rounding type, and that read and set
 * the selected enum value. Each entry is a TaggedString whose Tag holds the enum value. The Get
 * methods unbox the selected item's Tag, and the SetCbx methods search the items for a matching
 * Tag. So the matching Fill method has to populate a combo before its Get and SetCbx methods are
 * used. Two Sync methods gray out controls whose value stands for the standard setting.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Theme;
using Valrozo.Utils;

namespace Valrozo.Dialog.Preferences
{
    /// <summary>
    /// Hilfsklasse für Darstellung von Konfigurationsoptionen
    /// </summary>
    public class PrefStyleUtil
    {
        /// <summary>
        /// Private constructor: the class has only static members and no instances.
        /// </summary>
        private PrefStyleUtil()
        { }

        /// <summary>
        /// Setzt die Vordergrundfarbe je nach Zulässigkeit eines aktuellen STN-Integerwertes
        /// </summary>
        /// <param name="aCtl">Steuerelement dessen Farbe gesetzt werden soll.</param>
        /// <param name="aStnValue">Aktueller Integer-Wert</param>
        /// <param name="checkFocus">Ob Zulässigkeit an focus gebunden werden soll.</param>
        /// Beim Ändern bzw. bei Zulässigkeit muss für das Steuerelement ein leerer Standardwert gesetzt werde.
        internal static void SyncCtlForeColor(Control aCtl, int aStnValue, bool checkFocus)
        {
            // A value of -1 is shown in WinTextHeavyDisabled, unless checkFocus is set and the
            // control currently has focus.
            if (aStnValue == -1 && (!checkFocus || !aCtl.Focused))
            {
                aCtl.ForeColor = CXUITheme.Colors.WinTextHeavyDisabled;
            }
            else
            {
                // Assigning Color.Empty resets ForeColor, so the control takes its color from its
                // parent again.
                aCtl.ForeColor = Color.Empty;
            }
        }

        /// <summary>
        /// Setzt die Vordergrundfarbe je nach Zulässigkeit für einen ComboBoix-Wert
        /// </summary>
        /// <param name="aComboBox">ComboBox dessen Farbe gesetzt werden soll.</param>
        /// <param name="checkFocus">Ob Zulässigkeit an focus gebunden werden soll.</param>
        /// Beim Ändern bzw. bei Zulässigkeit muss für das Steuerelement ein leerer Standardwert gesetzt werden.
        internal static void SyncVisualStyleCtlForeColor(ComboBox aComboBox, bool checkFocus)
        {
            CXVisualControlStyle wStVC = GetVisualStyleFrom(aComboBox);
            // Same rule as SyncCtlForeColor, with the None entry (the standard item from
            // FillEffectsList) taking the place of -1.
            if (wStVC == CXVisualControlStyle.None && (!checkFocus || !aComboBox.Focused))
            {
                aComboBox.ForeColor = CXUITheme.Colors.WinTextHeavyDisabled;
            }
            else
            {
                aComboBox.ForeColor = Color.Empty;
            }
        }

        internal static CXVisualControlStyle GetVisualStyleFrom(ComboBox aStyleCombo)
        {
            CXVisualControlStyle retStyle = CXVisualControlStyle.None;
            // No selection, or an item that is not a TaggedString, yields None. The unboxing cast
            // below requires the Tag to hold a CXVisualControlStyle.
            TaggedString ts = aStyleCombo.SelectedItem as TaggedString;
            if (ts != null)
            {
                retStyle = (CXVisualControlStyle)ts.Tag;
            }
            return retStyle;
        }

        internal static void SetCbxVisualStyle(ComboBox aStyleCombo, CXVisualControlStyle aVisualCtlStyle)
        {
            // Selects the first item whose tag matches and stops. If none matches, the current
            // selection is kept.
            for (int i = 0; i < aStyleCombo.Items.Count; i++)
            {
                TaggedString ts = aStyleCombo.Items[i] as TaggedString;
                if (ts != null && ((CXVisualControlStyle)ts.Tag) == aVisualCtlStyle)
                {
                    aStyleCombo.SelectedIndex = i;
                    break;
                }
            }
        }

        internal static void FillEffectsList(ComboBox aStyleCombo, CXVisualControlStyle aStandardStyle)
        {
            // Standard vom eigentlichen Stil hängt
            String sStdStyleName = CXResMan.RTM.GetString("dlgVisCtlStyleStandard");
            // The resource text is used as a format string, and the name of the style that the
            // standard entry stands for is inserted through String.Format.
            sStdStyleName = String.Format(sStdStyleName, GetVisualStyleName(aStandardStyle));
            // This first entry carries None, so GetVisualStyleFrom returning None means the
            // standard entry is selected.
            TaggedString ts = new TaggedString(sStdStyleName, CXVisualControlStyle.None);
            aStyleCombo.Items.Add(ts);
            // The remaining styles follow in a fixed order. SetCbxVisualStyle leaves the selection
            // alone for a style not added here.
            AddVisualStyle(aStyleCombo, CXVisualControlStyle.Flat);
            AddVisualStyle(aStyleCombo, CXVisualControlStyle.Shaded);

            AddVisualStyle(aStyleCombo, CXVisualControlStyle.Warped);
            AddVisualStyle(aStyleCombo, CXVisualControlStyle.ContWarped);
            AddVisualStyle(aStyleCombo, CXVisualControlStyle.XWarped);
            AddVisualStyle(aStyleCombo, CXVisualControlStyle.Shiny);

            AddVisualStyle(aStyleCombo, CXVisualControlStyle.LinearDarker);
            AddVisualStyle(aStyleCombo, CXVisualControlStyle.LinearBrighter);
        }

        private static void AddVisualStyle(ComboBox aStyleCombo, CXVisualControlStyle anItemStyle)
        {
            TaggedString ts = new TaggedString(GetVisualStyleName(anItemStyle), anItemStyle);
            aStyleCombo.Items.Add(ts);
        }

        private static String GetVisualStyleName(CXVisualControlStyle aVisualStyle)
        {
            // The resource key is the prefix plus the enum name; for example, Flat gives
            // dlgVisCtlStyleFlat. Renaming an enum member therefore needs a matching resource key.
            String sStyleId = "dlgVisCtlStyle" + aVisualStyle.ToString();
            return CXResMan.RTM.GetString(sStyleId);
        }

        internal static CXStyledBordered.CXRoundedIntens GetRoundIntens(ComboBox aComboBox)
        {
            // Same reading pattern as GetVisualStyleFrom: None is returned when no TaggedString is
            // selected.
            CXStyledBordered.CXRoundedIntens retStyle = CXStyledBordered.CXRoundedIntens.None;
            TaggedString ts = aComboBox.SelectedItem as TaggedString;
            if (ts != null)
            {
                retStyle = (CXStyledBordered.CXRoundedIntens)ts.Tag;
            }
            return retStyle;
        }

        internal static void SetCbxRoundIntens(ComboBox aComboBox, CXStyledBordered.CXRoundedIntens aGrpRndInt)
        {
            for (int i = 0; i < aComboBox.Items.Count; i++)
            {
                TaggedString ts = aComboBox.Items[i] as TaggedString;
                if (ts != null && ((CXStyledBordered.CXRoundedIntens)ts.Tag) == aGrpRndInt)
                {
                    aComboBox.SelectedIndex = i;
                    break;
                }
            }
        }

        internal static void FillRoundIntensCombo(ComboBox aComboBox)
        {
            // Adds all seven intensities from None to Full in this order, so after filling, index
            // 0 is None.
            AddRoundIntens(aComboBox, CXStyledBordered.CXRoundedIntens.None);
            AddRoundIntens(aComboBox, CXStyledBordered.CXRoundedIntens.Minimal);
            AddRoundIntens(aComboBox, CXStyledBordered.CXRoundedIntens.Weak);
            AddRoundIntens(aComboBox, CXStyledBordered.CXRoundedIntens.Light);
            AddRoundIntens(aComboBox, CXStyledBordered.CXRoundedIntens.Medium);
            AddRoundIntens(aComboBox, CXStyledBordered.CXRoundedIntens.Heavy);
            AddRoundIntens(aComboBox, CXStyledBordered.CXRoundedIntens.Full);
        }

        private static void AddRoundIntens(ComboBox aComboBox, CXStyledBordered.CXRoundedIntens aGrpRndInt)
        {
            TaggedString ts = new TaggedString(GetRoundIntensName(aGrpRndInt), aGrpRndInt);
            aComboBox.Items.Add(ts);
        }

        private static String GetRoundIntensName(CXStyledBordered.CXRoundedIntens aGrpRndInt)
        {
            // Looked up in CXResMan.RM, unlike the visual style names, which come from
            // CXResMan.RTM. For example, Medium gives dlgBrdGrpRndIntMedium.
            String sStyleId = "dlgBrdGrpRndInt" + aGrpRndInt.ToString();
            return CXResMan.RM.GetString(sStyleId);
        }

        internal static CXStyledBordered.CXRoundedType GetRoundType(ComboBox aComboBox)
        {
            CXStyledBordered.CXRoundedType retStyle = CXStyledBordered.CXRoundedType.None;
            TaggedString ts = aComboBox.SelectedItem as TaggedString;
            if (ts != null)
            {
                retStyle = (CXStyledBordered.CXRoundedType)ts.Tag;
            }
            return retStyle;
        }

        /// <summary>
        /// Matches on the CXRoundedType tag; an unmatched value leaves the previous selection.
        /// </summary>
        internal static void SetCbxRoundType(ComboBox aComboBox, CXStyledBordered.CXRoundedType aGrpRndType)
        {
            for (int i = 0; i < aComboBox.Items.Count; i++)
            {
                TaggedString ts = aComboBox.Items[i] as TaggedString;
                if (ts != null && ((CXStyledBordered.CXRoundedType)ts.Tag) == aGrpRndType)
                {
                    aComboBox.SelectedIndex = i;
                    break;
                }
            }
        }

        internal static void FillRoundTypeCombo(ComboBox aComboBox)
        {
            // Six entries: None, the four single sides and All.
            AddRoundType(aComboBox, CXStyledBordered.CXRoundedType.None);
            AddRoundType(aComboBox, CXStyledBordered.CXRoundedType.Top);
            AddRoundType(aComboBox, CXStyledBordered.CXRoundedType.Bottom);
            AddRoundType(aComboBox, CXStyledBordered.CXRoundedType.Left);
            AddRoundType(aComboBox, CXStyledBordered.CXRoundedType.Right);
            AddRoundType(aComboBox, CXStyledBordered.CXRoundedType.All);
        }

        private static void AddRoundType(ComboBox aComboBox, CXStyledBordered.CXRoundedType aGrpRndType)
        {
            TaggedString ts = new TaggedString(GetRoundTypeName(aGrpRndType), aGrpRndType);
            aComboBox.Items.Add(ts);
        }

        private static String GetRoundTypeName(CXStyledBordered.CXRoundedType aGrpRndType)
        {
            // Key example: Top gives dlgBrdGrpRndTypeTop, also read from CXResMan.RM.
            String sStyleId = "dlgBrdGrpRndType" + aGrpRndType.ToString();
            return CXResMan.RM.GetString(sStyleId);
        }
    }
}
