/*
 * Carries the inputs of one bracket-matching search handed to a worker thread: a run number, a
 * text provider, the opening and closing bracket characters, a start index, an initial index and
 * the search direction. Only RunNo and TextProvider can be changed after construction; the other
 * values stay as given to the constructor.
 */
using Valrozo.TextEdit.Text;

namespace Valrozo.TextEdit.Highlight {
    /// <summary>Wird mit dem start vom Runner am Tread uebergeben.</summary>
    public class BracketHighlightWorkerArgs {
        private int m_runNo;
        private IGenTextProvider m_textProv;
        private char m_openBrChar;
        private char m_closeBrChar;
        private int m_startIdx;
        private int m_initialIdx;
        private bool m_isForwardSearch;

        public BracketHighlightWorkerArgs(int aRunNo, IGenTextProvider aTxtProv, char anOpenBrCha, char aCloseBrCha, int aStartIndex, int anInitialIndex, bool isForwardSearch) {
            m_runNo = aRunNo;
            m_textProv = aTxtProv;
            m_openBrChar = anOpenBrCha;
            m_closeBrChar = aCloseBrCha;
            m_startIdx = aStartIndex;
            m_initialIdx = anInitialIndex;
            m_isForwardSearch = isForwardSearch;
        }

        #region Dispose

        /// <summary>
        /// Disposes the text provider it holds and drops the reference, so the provider must not be
        /// used elsewhere after this call.
        /// </summary>
        public void L_Dispose() {
            m_textProv.L_Dispose();
            m_textProv = null;
        }
        #endregion // Dispose

        public int RunNo {
            get { return m_runNo; }
            set { m_runNo = value; }
        }

        public IGenTextProvider TextProvider {
            get { return m_textProv; }
            set { m_textProv = value; }
        }

        public char OpenBracketChar {
            get { return m_openBrChar; }
        }

        public char CloseBrachetChar {
            get { return m_closeBrChar; }
        }

        public int StartIndex {
            get { return m_startIdx; }
        }

        public int InitialIndex {
            get { return m_initialIdx; }
        }

        public bool IsForwardSearch {
            get { return m_isForwardSearch; }
        }
    }
}
