/*
 * Wraps the rich text box so that user edits are reported as insert, delete or replace events,
 * while edits made by code are applied without raising them. It keeps a copy of the last known
 * text and, on each text change, diffs it against the new text, narrowing the search window with
 * the selection recorded before the edit. Code-driven changes clear m_isEditorModification so
 * OnTextChanged only resyncs the copy. In Rtf mode both Text and the compared strings are RTF
 * markup; in Text mode they are plain text. Redraw and notifications are paused around bulk
 * changes, and this class always calls StopRedraw and StartRedraw as a pair with the same flag.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Valrozo.Model;
using Valrozo.Model.Text;
using Valrozo.CYREZA;
using Valrozo.CYREZA.WinAPI;

namespace Valrozo.TextEdit.Base
{
    public class CustomRichTextCtl : RichTextBox
    {
        public enum Mode : int { Text = 0, Rtf = 1 }
        /// <summary>
        /// Win32 message and scroll-bar codes sent straight to the control's window handle.
        /// </summary>
        private const int EM_GETEVENTMASK = 0x43B;
        private const uint WM_VSCROLL = 0x115;
        private const int SB_THUMBTRACK = 5;
        /// <summary>
        /// Holds the selection the diff helpers use to decide where to start and stop comparing.
        /// </summary>
        private SelectionHolder m_selectionHolder;
        /// <summary>
        /// Text as it stood after the last processed change; FireTextModificationEvent compares
        /// against it, and each code path that changes text refreshes it.
        /// </summary>
        private string m_lastText;
        /// <summary>
        /// True while this class itself moves the selection, so OnSelectionChanged does not
        /// re-record it or raise CXSelectionChangedEvent.
        /// </summary>
        private bool m_selChaByCXSetting;
        /// <summary>
        /// True by default; false while code changes the text, which makes OnTextChanged resync
        /// m_lastText instead of firing insert, delete or replace events.
        /// </summary>
        private bool m_isEditorModification;
        /// <summary>
        /// Set by a drop and cleared after the next text change; it makes the diff search the whole
        /// text rather than around the recorded selection.
        /// </summary>
        private bool m_isDragDropModification;
        /// <summary>
        /// One-based caret line and column, updated on each reported selection change.
        /// </summary>
        private int m_caretLine;
        private int m_caretColumn;
        private bool m_isInBeforeTextChange;
        private Mode m_textMode;
        public event EventHandler CXBeforeExternalTextChangeEvent;
        public event EventHandler CXBeforeStnMouseTextChangeEvent;
        public event EventHandler CXSelectionChangedEvent;
        public event TextInsertedEventHandler TextInserted;
        public event TextDeletedEventHandler TextDeleted;
        public event TextReplacedEventHandler TextReplaced;
        public CustomRichTextCtl(Mode aTextMode)
        {
            L_Init(aTextMode);
        }
        internal virtual void L_Dispose() { }
        /*** INITIALIZATION ***/
        private void L_Init(Mode aTextMode)
        {
            m_textMode = aTextMode;
            m_selectionHolder = new SelectionHolder();
            m_lastText = string.Empty;
            m_selChaByCXSetting = false;
            m_isEditorModification = true;
            m_isDragDropModification = false;
            m_isInBeforeTextChange = false;
            m_caretLine = 1;
            m_caretColumn = 1;

            BorderStyle = BorderStyle.None;
            AutoWordSelection = true;
            EnableAutoDragDrop = true;
            
            // The mode is fixed at construction; InternalGetText and the diff helpers branch on
            // it.
            if (m_textMode == Mode.Text)
            {
                InitAsTextControl();
            }
            else
            {
                InitAsRtfControl();
            }
        }
        private void InitAsTextControl()
        {
            DetectUrls = false;
            WordWrap = false;
            RightMargin = 10000;
            Width = 100;
            ScrollBars = RichTextBoxScrollBars.ForcedBoth;
            RightMargin = 0;             
        }
        private void InitAsRtfControl()
        {
            DetectUrls = true;
            ScrollBars = RichTextBoxScrollBars.ForcedVertical;
            WordWrap = true;
        }
        /*** PROPERTIES ***/
        public override string Text // OVERRIDDEN
        {
            get
            {
                // In Rtf mode reading returns the RTF markup and writing parses markup, so callers
                // in that mode deal in RTF rather than plain text.
                return InternalGetText();
            }
            set
            {
                InnerSetText(value);
            }
        }
        /*** PUBLIC INTERFACE ***/
        public new void Cut() // OVERRIDDEN
        {
            // Listeners are warned before the clipboard edit, which then arrives as an ordinary
            // user change in OnTextChanged.
            OnCXBeforeStnMouseTextChange();
            base.Cut();
        }
        public new void Paste() // OVERRIDDEN
        {
            OnCXBeforeStnMouseTextChange();
            base.Paste();
        }
        // The format setters the edit page uses report their change as a text change, which
        // Mono's RichTextBox does not raise for format-only changes.
        public new Font SelectionFont
        {
            get { return base.SelectionFont; }
            set { base.SelectionFont = value; OnTextChanged(EventArgs.Empty); }
        }
        public new Color SelectionColor
        {
            get { return base.SelectionColor; }
            set { base.SelectionColor = value; OnTextChanged(EventArgs.Empty); }
        }
        public new Color SelectionBackColor
        {
            get { return base.SelectionBackColor; }
            set { base.SelectionBackColor = value; OnTextChanged(EventArgs.Empty); }
        }
        public new HorizontalAlignment SelectionAlignment
        {
            get { return base.SelectionAlignment; }
            set { base.SelectionAlignment = value; OnTextChanged(EventArgs.Empty); }
        }
        public new bool SelectionBullet
        {
            get { return base.SelectionBullet; }
            set { base.SelectionBullet = value; OnTextChanged(EventArgs.Empty); }
        }
        public int CaretLine
        {
            get { return m_caretLine; }
        }
        public int CaretColumn
        {
            get { return m_caretColumn; }
        }
        public void CXSetSelection(int aSelectionStart, int aSelectionLength, bool fireCXSelChaEvent)
        {
            int oldSelStart = this.SelectionStart;
            int oldSelLen = this.SelectionLength;
            try
            {
                // The flag is set before moving the selection and reset in finally, so the base
                // selection events raised by the two assignments are not re-reported, and an
                // exception cannot leave them suppressed.
                m_selChaByCXSetting = true;
                this.SelectionStart = aSelectionStart;
                this.SelectionLength = aSelectionLength;                    
                // Only when asked does this record the new selection, update caret line and column
                // and raise CXSelectionChangedEvent.
                if (fireCXSelChaEvent)
                {
                    OnCXSelectionChanged();
                }
            }
            finally
            {
                m_selChaByCXSetting = false;
            }
        }
        public void SelectLines(int aStartLine, int anEndLine, bool ensurePos)
        {
            int startIdx = this.GetFirstCharIndexFromLine(aStartLine);
            int endIdx = this.GetFirstCharIndexFromLine(anEndLine+1);
            // Past the last line GetFirstCharIndexFromLine gives -1, so the end falls back to the
            // text length.
            if (endIdx < startIdx)
            {
                endIdx = this.TextLength;
            }
            int selLen = endIdx - startIdx;
            IntPtr eventMask = System.IntPtr.Zero;
            try
            {
                eventMask = StopRedraw(true); // keep event which cause external text change by flow control.
                int scrollBarPos = 0;
                // The vertical scroll position is saved before and restored after selecting, so
                // the view does not jump to the new selection.
                if (ensurePos)
                {
                    scrollBarPos = this.VScrollBarPosition;
                }
                CXSetSelection(startIdx, selLen, true);
                if (ensurePos)
                {
                    VScrollBarPosition = scrollBarPos;
                }
            }
            finally
            {
                StartRedraw(eventMask, true);
            }
        }
        /// <summary>
        /// Returns the zero-based line under a point given in client coordinates.
        /// </summary>
        public int GetLineFromPosition(Point aPoint)
        {
            int charIdx = this.GetCharIndexFromPosition(aPoint);
            return this.GetLineFromCharIndex(charIdx);
        }
        public void SetTextColors(TextHighlight[] aTextHighlightList)
        {
            // A null or empty list does nothing and leaves redraw untouched.
            if ((aTextHighlightList != null) && (aTextHighlightList.Length > 0))
            {
                IntPtr eventMask = System.IntPtr.Zero;
                try
                {
                    // Redraw and change notifications are paused while the selection walks through
                    // every highlight range.
                    eventMask = StopRedraw(false);
                    int currSelStart = this.SelectionStart;
                    int currSelLen = this.SelectionLength;
                    int scrollBarPos = this.VScrollBarPosition;            
                    foreach (TextHighlight tcs in aTextHighlightList)
                    {                
                        CXSetSelection(tcs.SelStart, tcs.SelLen, false);
                        // Color.Empty in a highlight leaves that color as it is.
                        if (tcs.BackColor != Color.Empty)
                        {
                            this.SelectionBackColor = tcs.BackColor;
                        }
                        if (tcs.ForeColor != Color.Empty)
                        {
                            this.SelectionColor = tcs.ForeColor;                    
                        }
                    }
                    // The previous selection and scroll position are put back after coloring.
                    CXSetSelection(currSelStart, currSelLen, false);
                    VScrollBarPosition = scrollBarPos;
                    // The color setters call OnTextChanged; refreshing m_lastText here makes the
                    // next diff compare against the colored text.
                    m_lastText = InternalGetText();
                }
                finally
                {                    
                    StartRedraw(eventMask, false);
                }
            }
        }
        public void SetFullText(string aText, int aSelStartAfter, int aSelLenAfter)
        {
            // Marks the whole change as code-driven, so OnTextChanged resyncs m_lastText instead
            // of diffing.
            m_isEditorModification = false;
            IntPtr eventMask = System.IntPtr.Zero;            
            try
            {
                eventMask = StopRedraw(false);
                m_selChaByCXSetting = true;
                // Goes through the Text setter, which raises CXBeforeExternalTextChangeEvent,
                // refreshes m_lastText and clears the selection before the requested selection is
                // applied.
                Text = aText;
                m_selChaByCXSetting = false;
                // The final selection raises CXSelectionChangedEvent so listeners see the new
                // caret.
                CXSetSelection(aSelStartAfter, aSelLenAfter, true);                
            }
            finally
            {
                StartRedraw(eventMask, false);
                m_isEditorModification = true;
            }
        }
        public void SetTextFragment(int aSelStart, int aSelLen, string aText, int aSelStartAfter, int aSelLenAfter)
        {
            // Listeners hear of the external change before anything is touched.
            OnCXBeforeExternalTextChange();
            m_isEditorModification = false;
            IntPtr eventMask = System.IntPtr.Zero;
            try
            {
                eventMask = StopRedraw(false);
                // Selects the range to replace without raising a selection event; APISetText then
                // swaps it for aText.
                CXSetSelection(aSelStart, aSelLen, false);
                m_selChaByCXSetting = true;
                APISetText(aText);
                // Refreshed right after the replace so the change is not diffed later as a user
                // edit.
                m_lastText = InternalGetText();
                m_selChaByCXSetting = false;
                CXSetSelection(aSelStartAfter, aSelLenAfter, true);
            }
            finally
            {
                StartRedraw(eventMask, false);
                m_isEditorModification = true;
            }
        }
        /*** PRIVATE / PROTECTED INTERFACE ***/
        internal string BaseText { get { return base.Text; } } // to be called from inside extended classes
        private string InternalGetText()
        {
            if (m_textMode == Mode.Rtf)
            {
                return Rtf;
            }
            else
            {
                return BaseText;
            }
        }        
        /// <summary>
        /// The m_isInBeforeTextChange guard drops a nested call. The Rtf fallback assigns
        /// base.Text directly, so it does not re-enter this method.
        /// </summary>
        private void InternalSetText(string aVal)
        {
            if (!m_isInBeforeTextChange)
            {
                try
                {
                    m_isInBeforeTextChange = true;
                    OnCXBeforeExternalTextChange();
                    if (m_textMode == Mode.Rtf)
                    {
                        try
                        {
                            Rtf = aVal; // {/,},\ needs to be handled in a special way
                        }
                        catch (ArgumentException ex)
                        {
                            CXWAUtil.L_Ignore(ex);
                            base.Text = aVal;
                        }
                    }
                    else
                    {
                        base.Text = aVal;
                    }
                }
                finally
                {
                    m_isInBeforeTextChange = false;
                }
            }
        }        
        private void InnerSetText(string aText)
        {
            // Clears m_isEditorModification for the duration and sets it to true when done, then
            // resets the recorded selection and the control's selection length to zero.
            m_isEditorModification = false;
            InternalSetText(aText);
            m_lastText = InternalGetText();
            // reset selections
            m_selectionHolder.SetCurrSelection(0, 0);
            m_isEditorModification = true;
            this.SelectionLength = 0;
        }
        private void SetCursorPosPars()
        {
            // Line and column are one-based: a caret at index 7 on a line starting at index 5
            // gives line offset 2, so column 3.
            m_caretLine = (this.GetLineFromCharIndex(this.SelectionStart) + 1);
            int firstCharIdx = this.GetFirstCharIndexFromLine(m_caretLine - 1);
            int col = (this.SelectionStart - firstCharIdx);
            col++; 
            // this is the fix for the case that a \n is included in the selection, and the \n is the last char of the field
            int textLen = this.Text.Length;
            if ((textLen > 0) && (Text[textLen-1] == '\n'))
            {
                if (SelectionStart == textLen)
                {
                    col--;
                }
            } 
            m_caretColumn = col;
        }
        private void SaveCurrentSelection()
        {
            m_selectionHolder.SetCurrSelection(this.SelectionStart, this.SelectionLength);
        }
        /*** TEXT DIFF ***/
        private int GetStartIdxForDiffSearch(int aLenDiff)
        {
            // In Rtf mode the recorded selection is in plain-text positions while the compared
            // strings are markup, so the Rtf variants use the selection only for a
            // single-character edit with no selection and otherwise search the full range.
            if (m_textMode == Mode.Rtf)
            {
                return RtfGetStartIdxForDiffSearch(aLenDiff);
            }
            else
            {
                return TextGetStartIdxForDiffSearch(aLenDiff);
            }
        }
        private int RtfGetStartIdxForDiffSearch(int aLenDiff)
        {
            int result = 0;
            // only if it was not a clear modification: 1 inserted or 1 deleted
            if ((m_selectionHolder.LastSelectionLength == 0) && ((aLenDiff == 1) || (aLenDiff == -1)))
            {
                result = TextGetStartIdxForDiffSearch(aLenDiff);
            }
            return result;
        }
        private int TextGetStartIdxForDiffSearch(int aLenDiff)
        {
            // Starts from the recorded last selection start; for a one-character deletion where
            // the caret moved left, the current start is used instead. It then backs off two
            // characters, clamping at 0: last start 5 and current start 4 give a search start of
            // 2.
            int result = m_selectionHolder.LastSelectionStart; // last sel can never be greater than lasttext
            if ((aLenDiff == -1)
                && (m_selectionHolder.LastSelectionLength == 0)
                && (m_selectionHolder.LastSelectionStart > m_selectionHolder.CurrSelectionStart))
            {
                result = m_selectionHolder.CurrSelectionStart;
            }
            if (result > 1)
            {
                result -= 2;
            }
            else
            {
                result = 0;
            }
            return result;
        }
        private int GetEndIdxForDiffSearch(int aFirstDiffIdx, int aLenDiff, int newTextLen)
        {
            if (m_textMode == Mode.Rtf)
            {
                return RtfGetEndIdxForDiffSearch(aFirstDiffIdx, aLenDiff, newTextLen);
            }
            else
            {
                return TextGetEndIdxForDiffSearch(aFirstDiffIdx, aLenDiff, newTextLen);
            }
        }
        private int RtfGetEndIdxForDiffSearch(int aFirstDiffIdx, int aLenDiff, int newTextLen)
        {
            // Without a single-character edit the search ends at the last character of the new
            // text.
            int result = newTextLen - 1;
            // only if it was not a clear modification: 1 inserted or 1 deleted
            if ((m_selectionHolder.LastSelectionLength == 0) && ((aLenDiff == 1) || (aLenDiff == -1)))
            {
                int lastTextLen = BaseText.Length;
                if (lastTextLen > 0)
                {// case: text and aLenDiff == -1, then the result == lastTextLen + aLenDiff == lastTextLen + (-1) == lastTextLen -1( == -1)
                    // Moves the end back by the number of plain-text characters after the edit
                    // point: with BaseText length 10, a caret at 4 and one typed character,
                    // lastTextCurrSelEnd is 5 and the end moves back 5 from the last index of the
                    // new text.
                    int lastTextCurrSelEnd = m_selectionHolder.LastSelectionStart
                                             + m_selectionHolder.LastSelectionLength + aLenDiff;
                    int coordDiff = lastTextLen - lastTextCurrSelEnd;
                    result = result - coordDiff;
                }
            }
            return result;
        }
        private int TextGetEndIdxForDiffSearch(int aFirstDiffIdx, int aLenDiff, int newTextLen)
        {
            int lastSelLen = m_selectionHolder.LastSelectionLength;
            // The old selection, shortened by how far the first difference lies past its start,
            // bounds how far the changed run can reach.
            if (aFirstDiffIdx > m_selectionHolder.LastSelectionStart)
            {
                lastSelLen = lastSelLen - (aFirstDiffIdx - m_selectionHolder.LastSelectionStart);
            }
            // End is first difference plus remaining selection plus length change, with two
            // characters of margin, capped at the last index: typing "X" into "abc" at 2 gives
            // 2+0+1 = 3, the last index of "abXc".
            int result = aFirstDiffIdx + lastSelLen + aLenDiff;
            if (result < newTextLen - 2)
            {
                result = result + 2;
            }
            else
            {
                result = newTextLen - 1;
            }
            return result;
        }
        /// <summary>
        /// Scans forward from a start index for the first differing character, then backward from
        /// an end index, shifting old positions by the length change, for the last differing one.
        /// No forward difference means an append or a cut at the end; no backward difference means
        /// a pure insert or delete at firstDiffIdx; otherwise the change is reported as a
        /// replacement.
        /// </summary>
        private void FireTextModificationEvent()
        {
            string newText = InternalGetText();
            string modText = null;
            int newTextLen = newText.Length;
            int oldTextLen = m_lastText.Length;
            int textLenDiff = newTextLen - oldTextLen;
            int firstDiffIdx = -1;
            // If either text is empty the scan is skipped and the change is treated as an append
            // or a complete deletion.
            if ((newTextLen > 0) && (oldTextLen > 0))
            {
                int startIdx = 0;
                if (!m_isDragDropModification)
                {
                    startIdx = GetStartIdxForDiffSearch(textLenDiff);
                }
                int endIdx = (newTextLen);
                // For a longer new text the scan stops short by the length change, so m_lastText
                // is never indexed past its end.
                if (textLenDiff > 0)
                {
                    endIdx = endIdx - textLenDiff;
                }
                for (int i = startIdx; i < endIdx; i++) 
                {
                    if (m_lastText[i] != newText[i])
                    {
                        firstDiffIdx = i;
                        break;
                    }
                }                
            }
            // Old "ab" to new "abc" finds no difference at positions 0 to 1 and is reported as "c"
            // inserted at 2.
            if (firstDiffIdx == -1) // append-insert or complete deletion
            {
                if (textLenDiff > 0) // append-insert
                {
                    modText = newText.Substring(oldTextLen);
                    FireTextInserted(oldTextLen, modText);
                }
                else if (textLenDiff < 0) // complete deletion
                {
                    modText = m_lastText.Substring(newTextLen);
                    FireTextDeleted(newTextLen, modText);                    
                }
                else // aor is not possible wh editor modification
                { 
                }
            }
            else // than the position of insertion or deletion is known
            {
                int lastCommonEndIdx = -1;
                int endIdx = newTextLen - 1;
                if(!m_isDragDropModification)
                {
                    endIdx = GetEndIdxForDiffSearch(firstDiffIdx, textLenDiff, newTextLen);
                }
                int oldCoord = 0;
                for (int i = endIdx; i >= firstDiffIdx; i--)
                {// the line number is now not part of the text!!!
                    // oldCoord aligns the tails of the two texts; the loop stops once it would
                    // cross the first difference.
                    oldCoord = i - textLenDiff;
                    if (oldCoord < firstDiffIdx)
                    {
                        break;
                    }
                    if (m_lastText[oldCoord] != newText[i])
                    {
                        lastCommonEndIdx = i;
                        break;
                    }
                }
                if (lastCommonEndIdx == -1) // one text is a subtext of the other text
                {
                    // Old "abc" to new "abXc" with firstDiffIdx 2: the tails match back to the
                    // first difference, so "X" is reported as inserted at 2.
                    if (textLenDiff > 0) // newText is longer than m_lastText
                    {// the difference is appended
                        modText = newText.Substring(firstDiffIdx, textLenDiff);
                        FireTextInserted(firstDiffIdx, modText);
                    }
                    else if (textLenDiff < 0) // newText is shorter than m_lastText
                    {// the last chars of lastText are deleted
                        modText = m_lastText.Substring(firstDiffIdx, -textLenDiff);
                        FireTextDeleted(firstDiffIdx, modText);
                    }
                    else
                    {

                    }
                }
                else // base of text difference
                {
                    // lastCommonEndIdx is the last differing position in the new text; old "abcd"
                    // to new "aXYd" gives firstDiffIdx 1 and lastCommonEndIdx 2, so "bc" is
                    // replaced by "XY".
                    int difLen = lastCommonEndIdx - textLenDiff - firstDiffIdx + 1;
                    string delTxt = m_lastText.Substring(firstDiffIdx, difLen);
                    difLen = lastCommonEndIdx - firstDiffIdx + 1;
                    string insTxt = newText.Substring(firstDiffIdx, difLen);
                    FireTextReplaced(firstDiffIdx, delTxt, insTxt);
                }
            }
            // Resyncs the copy and clears the drop flag so the next change starts fresh.
            m_lastText = newText;
            m_isDragDropModification = false;
        }
        private void FireTextInserted(int aStartIndex, string aText)
        {
            TextChangedEventArgs tcEa = new TextChangedEventArgs(this, aStartIndex, aText);
            tcEa.SetSelHolder(this.m_selectionHolder.L_Clone());
            OnTextInsertedEvent(tcEa);
        }
        private void FireTextDeleted(int aStartIndex, string aText)
        {
            TextChangedEventArgs tcEa = new TextChangedEventArgs(this, aStartIndex, aText);
            tcEa.SetSelHolder(this.m_selectionHolder.L_Clone());
            OnTextDeletedEvent(tcEa);
        }
        private void FireTextReplaced(int aStartIndex, string anOldText, string aNewText)
        {
            TextReplacedEventArgs trEa = new TextReplacedEventArgs(this, aStartIndex, anOldText, aNewText);
            trEa.SetSelHolder(this.m_selectionHolder.L_Clone());
            OnTextReplacedEvent(trEa);
        }
        /*** FIRE EVENTS ***/
        private void OnTextInsertedEvent(TextChangedEventArgs e)
        {
            if (this.TextInserted != null)
            {
                this.TextInserted(this, e);
            }
        }
        private void OnTextDeletedEvent(TextChangedEventArgs e)
        {
            if (this.TextDeleted != null)
            {
                this.TextDeleted(this, e);                
            }
        }
        private void OnTextReplacedEvent(TextReplacedEventArgs e)
        {
            if (this.TextReplaced != null)
            {
                this.TextReplaced(this, e);                
            }
        }
        /*** CXWordMan FROM SERVER EVENTS ***/
        private void OnCXBeforeExternalTextChange()
        {
            if (this.CXBeforeExternalTextChangeEvent != null)
            {
                this.CXBeforeExternalTextChangeEvent(this, System.EventArgs.Empty);
            }
        }
        private void OnCXBeforeStnMouseTextChange()
        {
            if (this.CXBeforeStnMouseTextChangeEvent != null)
            {
                this.CXBeforeStnMouseTextChangeEvent(this, System.EventArgs.Empty);
            }
        }
        private void OnCXSelectionChanged()
        {
            // The selection is recorded and the caret recalculated before listeners run, so
            // handlers read current CaretLine and CaretColumn.
            SaveCurrentSelection();
            SetCursorPosPars();
            if (this.CXSelectionChangedEvent != null)
            {
                this.CXSelectionChangedEvent(this, System.EventArgs.Empty);
            }
        }
        /*** EVENT OVERRIDES ***/
        protected override void OnSelectionChanged(EventArgs e) // overridden
        {
            base.OnSelectionChanged(e);
            // Selection changes made by CXSetSelection are skipped here; that method decides
            // itself whether to report them.
            if (!m_selChaByCXSetting)
            {
                OnCXSelectionChanged();
            }
        }        
        protected override void OnTextChanged(EventArgs e) // OVERRIDDEN
        {             
            base.OnTextChanged(e); 
            // Every text change, including those from the format setters, clears the control's
            // undo buffer.
            ClearUndo();
            if (m_isEditorModification)
            {
                FireTextModificationEvent();
            }
            else
            {
                m_lastText = InternalGetText();
                m_isDragDropModification = false;
            }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // For Delete with no selection the caret is recorded before the key removes text,
            // giving the diff its position.
            if ((e.KeyCode == Keys.Delete) && (SelectionLength == 0))
            {
                SaveCurrentSelection();
            }
            base.OnKeyDown(e);
        }
        protected override void OnDragEnter(DragEventArgs e) // OVERRIDDEN
        {
            base.OnDragEnter(e);
            // Drags that carry no string are refused.
            if (!e.Data.GetDataPresent(typeof(String)))
            {
                e.Effect = DragDropEffects.None;
            }            
        }
        protected override void OnDragDrop(DragEventArgs e) // OVERRIDDEN
        {
            // Set before the base handler inserts the dropped text, so the resulting OnTextChanged
            // sees it.
            m_isDragDropModification = true;
            base.OnDragDrop(e);
        }
        protected override void OnVScroll(EventArgs e)
        {
            base.OnVScroll(e);
            if (m_textMode == Mode.Text)
            {
            }
        }
        /*** SCROLLING, EVENT and WRAP - CONTROL ***/
        protected IntPtr StopRedraw(bool sendEvents)
        {
            IntPtr eventMask = System.IntPtr.Zero;
            // WM_SETREDRAW with 0 suspends painting; when events are not wanted, the current event
            // mask is read and returned and the mask is set to zero, otherwise Zero is returned.
            NativeMethods.SendMessage(this.Handle, NativeMethods.WM_SETREDRAW, 0, System.IntPtr.Zero);
            if (!sendEvents)
            {
                eventMask = NativeMethods.SendMessage(this.Handle, EM_GETEVENTMASK, 0, System.IntPtr.Zero);
                NativeMethods.SendMessage(this.Handle, NativeMethods.EM_SETEVENTMASK, 0, System.IntPtr.Zero);
            }

            return eventMask;
        }
        protected void StartRedraw(IntPtr eventMask, bool sendEvents)
        {
            // The event mask is put back only when StopRedraw cleared it, so both calls need the
            // same sendEvents value; painting then resumes and Refresh repaints.
            if (!sendEvents)
            {
                NativeMethods.SendMessage(this.Handle, NativeMethods.EM_SETEVENTMASK, 0, eventMask);
            }
            NativeMethods.SendMessage(this.Handle, NativeMethods.WM_SETREDRAW, 1, System.IntPtr.Zero);
            this.Refresh();
        }
        protected void APISetText(string aText)
        {
            // A null text is sent as an empty string; EM_REPLACESEL replaces the current
            // selection, or inserts at the caret when nothing is selected.
            string txt = aText; if (txt == null) { txt = ""; }
            NativeMethods.SendMsgString(this.Handle, NativeMethods.EM_REPLACESEL, 0, txt);
        }
        protected int VScrollBarPosition
        {
            get
            {
                SCROLLINFO vsi = GetVScrollInfo();
                return vsi.nPos;
            }
            set
            {
                // Setting the scroll bar alone does not move the content, so a WM_VSCROLL with
                // SB_THUMBTRACK follows, carrying the position in the high word of wParam (65536 *
                // nPos).
                SCROLLINFO vsi = GetVScrollInfo();
                if (vsi.nPos != value)
                {                    
                    vsi.nPos = value;
                    NativeMethods.SetScrollInfo(this.Handle, (int)ScrollBarDirection.SB_VERT, ref vsi, true);
	                IntPtr w = new IntPtr(SB_THUMBTRACK + 65536 * vsi.nPos);
	                IntPtr l = new IntPtr(0);
                    NativeMethods.SendMsgPtr(this.Handle, WM_VSCROLL, w, l);                    
                }               
            }
        }
        private SCROLLINFO GetVScrollInfo()
        {
            SCROLLINFO si = new SCROLLINFO();
            // GetScrollInfo requires cbSize to be filled in; SIF_ALL asks for range, page,
            // position and track position.
            si.cbSize = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(si);
            si.fMask = (uint)ScrollInfoMask.SIF_ALL;
            NativeMethods.GetScrollInfo(this.Handle, (int)ScrollBarDirection.SB_VERT, ref si);
            return si;
        }
        public void SetTabWidth(int aTabWidth)
        {
            if (aTabWidth > 0)
            {
                // EM_SETTABSTOPS counts in dialog template units, four to an average character
                // width, so aTabWidth characters become aTabWidth * 4; zero or negative widths are
                // ignored.
                int[] tabs = {(aTabWidth * 4)}; 
                NativeMethods.SendMsgIntArray(this.Handle, NativeMethods.EM_SETTABSTOPS, tabs.Length, tabs);
                Invalidate();
            }
        }
}
}
