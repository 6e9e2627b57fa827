/*
 * Immutable result of one bracket search: run number, initial index, the found bracket index and
 * the direction, all fixed at construction in readonly fields.
 */
namespace Valrozo.TextEdit.Highlight {
    internal class BracketHighlightWorkerResult {
        internal readonly int RunNo;
        internal readonly int InitialIndex;
        internal readonly int BracketIdx;
        internal readonly bool IsForwardSearch;

        internal BracketHighlightWorkerResult(int aRunNo, int anInitialIndex, int aBracketPos, bool isForwardSearch) {
            RunNo = aRunNo;
            InitialIndex = anInitialIndex;
            BracketIdx = aBracketPos;
            IsForwardSearch = isForwardSearch;
        }
    }
}
