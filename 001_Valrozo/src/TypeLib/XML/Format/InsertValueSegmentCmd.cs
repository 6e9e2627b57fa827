using Valrozo.CYREZA.Cmd;
using Valrozo.TypeLib.XML.TypeEditor;

namespace Valrozo.TypeLib.XML.Format {
    /// <summary>Dient zum einfuegen eines Darstellungskomponente, die einen Wert aus der XML repraesentiert.</summary>
    public class InsertValueSegmentCmd : CXGenericCommand {
        /// <summary>
        /// Command that inserts a value segment of the given display component type into its format
        /// editor.
        /// </summary>
        private DisplayCompType m_compType;
        private CxElementFormatEditor m_fmtEditor;

        /// <summary>Initialisiert das Kommando mit Namen, Darstellungskomponententyp und Editor.</summary>
        /// <param name="aName">Inhalt für den abstrakten Namen</param>
        /// <param name="aCompType">Typ der abstrakten Darstellungskomponente</param>
        /// <param name="aFmtEditor">Editor zu dem das Kommando gehoert</param>
        public InsertValueSegmentCmd(string aName, DisplayCompType aCompType, CxElementFormatEditor aFmtEditor)
            : base() {
            this.Text = aName;
            m_compType = aCompType;
            m_fmtEditor = aFmtEditor;
            L_Init();
        }

        #region Konstruktion, Dispose, Clone and Equal

        public override void L_Dispose() {
            if (!L_IsDisposed) {
                // The editor reference is dropped on dispose, so perform must not run afterwards.
                m_fmtEditor = null;
                base.L_Dispose();
            }
        }
        #endregion // Konstruktion, Dispose, Clone and Equal
        #region Konstruktion, Init, Dispose

        void L_Init() {
            // The command name is built from its text, so commands with equal text get equal
            // names.
            this.Name = "cmdInsValSeg" + Text;
        }
        #endregion // Konstruktion, Init, Dispose

        public override void perform() {
            m_fmtEditor.InsertValueSegment(Text, m_compType);
        }
    }
}
