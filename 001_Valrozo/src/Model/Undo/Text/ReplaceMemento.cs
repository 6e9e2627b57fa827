/*
 * Records one text replacement, meaning its start index, old text and new text, as an undo-redo
 * memento, and builds a readable description from a resource format string. Matching first asks
 * the base class and then compares both texts exactly. Disposal clears the texts.
 */
using System;

using Valrozo.CYREZA.Undo;
using static Valrozo.CYREZA.CXResMan;

namespace Valrozo.Model.Undo.Text
{
    /// <summary>
    /// Defines what is stored in an undo-redo item when text is replaced.
    /// </summary>
    public class ReplaceMemento : TextChangeMemento
    {
        #region Constructors
        /// <summary>
        /// The base class keeps the component and start index, and both texts are stored as given.
        /// </summary>
        public ReplaceMemento(Component aComp, int aStartIndex, string anOldText, string aNewText)
            : base(aComp, aStartIndex)
        {
            m_oldText = anOldText;
            m_newText = aNewText;
        }
        #endregion Constructors

        #region ICXHasSafeDispose overrides
        /// <summary>
        /// Releases resources held by this object.
        /// </summary>
        public override void L_Dispose(DisposeType aDisposeType)
        {
            // This guard makes a second dispose call do nothing.
            if (!IsDiposed)
            {
                base.L_Dispose(aDisposeType);
                m_oldText = null;
                m_newText = null;
            }
        }
        #endregion ICXHasSafeDispose overrides

        #region Public methods
        public string OldText
        {
            get { return m_oldText; }
        }
        public string NewText
        {
            get { return m_newText; }
        }
        #endregion Public methods

        #region ICXMemento overrides
        /// <summary>
        /// Returns whether the given memento describes the same text replacement.
        /// </summary>
        public override bool IsSameMementoItem(ICXMemento aMemento)
        {
            // The base comparison must pass first, so both mementos must already agree at the base
            // level before the texts are compared.
            if (!base.IsSameMementoItem(aMemento))
                return false;

            // For any other memento type the cast gives null, so the method returns false.
            ReplaceMemento rmMemento = aMemento as ReplaceMemento;
            if (rmMemento != null)
                return OldText.Equals(rmMemento.OldText) && NewText.Equals(rmMemento.NewText);

            return false;
        }
        #endregion ICXMemento overrides

        #region Protected methods
        protected override string GetTextDesc()
        {
            // The format receives the start index as {0}, the old text as {1} and the new text as
            // {2}.
            return String.Format(DescText, StartIndex, m_oldText, m_newText);
        }
        #endregion Protected methods

        #region Private properties
        /// <summary>
        /// Returns the text to be used in the description.
        /// </summary>
        private string DescText
        {
            get
            {
                // The format string is static, so it is loaded once and shared by every instance.
                if (sm_descText == null)
                {
                    sm_descText = RM.GetString("cmdUnRedoTextReplace");
                }
                return sm_descText;
            }
        }
        #endregion Private properties

        #region Private fields
        string m_oldText;
        string m_newText;
        static string sm_descText = null;
        #endregion Private fields
    }
}
