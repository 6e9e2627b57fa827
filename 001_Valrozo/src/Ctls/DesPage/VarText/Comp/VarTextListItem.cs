/*
 * Pairs a variable's stored value with the text shown for it in a VarText compound list and
 * resolves that text through the project globalizer. The display text falls back step by step:
 * translated text, then UI text, then the raw value. ToString returns that result, so list
 * controls show it.
 */
using System;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.Main;

namespace Valrozo.Ctls.DesPage.VarText.Comp
{
    /// <summary>
    /// Repräsentation einer Variablenauswahl in einem VarText-Compound
    /// </summary>
    public class VarTextListItem
    {
        private String m_value;
        private String m_uiValue;
        private String m_translatedUIValue;

        public VarTextListItem(String aValue, String aUIValue)
        {
            m_value = aValue;
            m_uiValue = aUIValue;

            if (!String.IsNullOrEmpty(m_uiValue))
            {
                // The translation is looked up once, here. An empty or null UI text skips the
                // lookup and leaves the translation null.
                m_translatedUIValue = ProjHandler.Inst.ProjectGlobalizer.GetTranslationWithRemovedSortPrefix(m_uiValue);
            }
        }

        public String Value
        {
            get { return m_value; }
        }

        public String UIValue
        {
            get
            {
                if (!String.IsNullOrEmpty(m_uiValue))
                {
                    return m_uiValue;
                }
                // With an empty UI text, the raw value is what the list shows.
                return Value;
            }
        }

        public String TranslatedUIValue
        {
            get
            {
                if (!String.IsNullOrEmpty(m_translatedUIValue))
                {
                    return m_translatedUIValue;
                }
                return UIValue;
            }
        }

        public override String ToString()
        {
            return TranslatedUIValue;
        }
    }
}
