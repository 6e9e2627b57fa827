namespace Valrozo.Ctls.DesPage.Edit.Globalization.Cmd
{
    using Valrozo.CYREZA;
    using Valrozo.Ctls.DesPage.Cmd;
    using Valrozo.Ctls.TWin;
    using Valrozo.Ctls.DesPage.Edit.Globalization;

    /// <summary>
    /// Command to delete the translations of a language in the GlobalizeEditor.
    /// </summary>
    public class DeleteTranslLangCmd : GenCmd
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DeleteTranslLangCmd( Design aDesWin )
            : base( aDesWin )
        {
            L_Init();
        }

        /// <summary>
        /// Free resources
        /// </summary>
        public override void L_Dispose()
        {
            // Disposing twice is ignored.
            if( !L_IsDisposed )
            {
                base.L_Dispose();
            }
        }

        #region Internal methods

        private void L_Init()
        {
            Name = "cmdDPGlobDelCult";
            Text = CXResMan.RM.GetString( "cmdDPGlobDelTranslTxt" );
            ImageName = "imIcoDelete#it#";
        }

        #endregion // Internal methods

        #region GenCmd implementation

        /// <summary>
        /// Deletes the translations of a language in the active GlobalizeEditor.
        /// </summary>
        public override void perform()
        {
            // Does nothing when the active page is not a GlobalizeEditor.
            GlobalizeEditor l_globEd = DesignWindow.ActiveDesPage as GlobalizeEditor;
            if( l_globEd != null )
                l_globEd.DeleteTranslColumnDict();
        }

        #endregion // GenCmd implementation
    }
}
