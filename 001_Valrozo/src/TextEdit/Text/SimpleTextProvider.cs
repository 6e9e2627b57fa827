/*
 * Text provider over a single in-memory string. The length and character lookups read the string
 * directly, and the formatting policy is returned exactly as the constructor received it.
 * L_Dispose sets both references to null, so TextLength and GetTextCharAt need the provider to be
 * undisposed.
 */
using System;
using Valrozo.CYREZA.Globalization;

namespace Valrozo.TextEdit.Text{
    // -------------------------------------------------------------
    public class SimpleTextProvider : IGenTextProvider {
        // ----------------------------------------------
        private String m_text;
        private IFormattingPolicy m_formatPolicy;

        // -------------------------------------------------------------
        public SimpleTextProvider(String aText, IFormattingPolicy aFormatPolicy) {
            m_text = aText;
            m_formatPolicy = aFormatPolicy;
        }

        // -------------------------------------------------------------
        public void L_Dispose() {
            m_text = null;
            m_formatPolicy = null;
        }
        // -------------------------------------------------------------
        public IFormattingPolicy FormattingPolicy { get { return m_formatPolicy; } }

        // -------------------------------------------------------------
        public int TextLength  { get { return m_text.Length; } }

        // -------------------------------------------------------------
        public char GetTextCharAt(int anIdx) {
             // The index must lie in 0..TextLength-1, otherwise the string indexer throws.
             return m_text[anIdx];
        }
    }
}
