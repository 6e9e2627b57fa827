/*
 * Combo-style cell editor for font names, backed by a command group that lists the system fonts.
 * Once a font is committed, the group is restructured: index 0 holds a "last used" header, indexes
 * 1..N hold up to six recent fonts (newest at 1), index N+1 holds an "all fonts" header, and the
 * full list starts at N+2. When Alt is not the modifier, the key-down handler steps to the next
 * font and the key-up handler to the previous one, both within the full list only. Input is
 * checked against the list, autofill matches a case-insensitive prefix, and the drop-down form is
 * static.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.Win32;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Help;
using Valrozo.TypeLib.XML.Renderer;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Ctls;
using Valrozo.Exc;
using Valrozo.Backup;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Security;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Ctls.Menu;

namespace Valrozo.TypeLib.XML.TypeEditor
{
    public class CxFontNameEditor : DefaultEditor
	{    
        /// <summary>
        /// The drop-down form is static and is only hidden, never disposed, so all editor instances
        /// share it; it shows the command group of the instance that last asked for it.
        /// </summary>
        private static  CXSubForm                           sm_sfCxFontNameEditor;
        /// <summary>
        /// Built lazily by MenuFontCmds. Code that reads this field directly relies on that
        /// property having run first.
        /// </summary>
        private         CXCommandGroup                      m_cmdGrpFonts;

        /// <summary>
        /// Number of recent fonts at the top of the group. 0 means the two headers are absent and
        /// the group is just the font list.
        /// </summary>
        private         int                                 m_lastUsedFontsCount;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
 
		public CxFontNameEditor( Type aReferredType) : base( aReferredType)
		{
			L_Init();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public override void L_Dispose()
		{
			L_DisconnectFromTableView();
		}

		private void L_Init()
		{
    		/// Required for Windows.Forms Class Composition Designer support
    		components = new System.ComponentModel.Container();

            m_lastUsedFontsCount = 0;
		}

        /// <summary>
        /// Caps the drop-down at 12 visible items when a drop-down window already exists.
        /// </summary>
        public override void SetSchemaObject( XMLSchemaObjectInfo aSchemaObjectInfo, bool onlyRendering)
        {
            base.SetSchemaObject( aSchemaObjectInfo, onlyRendering);

            if( DropDownWindow != null)
            { 
                CXMenuItemGrpCtl cmdGrpCtl = DropDownWindow.MainControl as CXMenuItemGrpCtl;
                if( cmdGrpCtl != null)
                {
                    cmdGrpCtl.MaxVisibleMenuItems = 12;
                }
            }
        }

        protected override void Handle_KeyDown( KeyEventArgs ke)
        {
            // Keys with Alt as the modifier are left to the base handler.
            if( ke.Modifiers == Keys.Alt)
            {
                base.Handle_KeyDown( ke);
            }
            else
            {
                // With recent fonts present, the search starts at the full list, so a font shown
                // in both places is found in the full list. For example, with 2 recent fonts the
                // search starts at index 4.
                int          cmdIndex = -1;
                if( m_lastUsedFontsCount == 0)
                    cmdIndex = GetCmdIndex( EditingControl.Text);
                else
                    cmdIndex = GetCmdIndex( EditingControl.Text, m_lastUsedFontsCount+2, m_cmdGrpFonts.Count-1);

                // From a found font that is not the last, this walks forward past entries that are
                // not editor commands, such as headers. On the last font nothing changes.
                if( (cmdIndex >= 0) && (cmdIndex < m_cmdGrpFonts.Count-1) )
                { 
                    cmdIndex++;
                    while( cmdIndex < m_cmdGrpFonts.Count)
                    {
                        DefaultEditorCommand editCmd = m_cmdGrpFonts[cmdIndex] as DefaultEditorCommand;
                        if( editCmd != null)
                        {
                            SetTextWithoutAutoFill( editCmd.Text);
                            break;
                        }
                        cmdIndex++;
                    }
                }
                else if(    (cmdIndex == -1)
                         && (m_cmdGrpFonts.Count > 0))
                {
                    // Unknown text jumps to the first real font: index 0 with no recent fonts,
                    // otherwise N+2.
                    int              firstRealFontPos = -1;
                    if( m_lastUsedFontsCount == 0)
                        firstRealFontPos = 0;
                    else
                        firstRealFontPos = m_lastUsedFontsCount + 2;
                    SetTextWithoutAutoFill( m_cmdGrpFonts[ firstRealFontPos].Text);
                }
                // Marking the event handled keeps the key from reaching the editing control's own
                // processing.
                ke.Handled = true;;
            }
        }

        protected override void Handle_KeyUp( KeyEventArgs ke)
        {
            if( ke.Modifiers == Keys.Alt)
            {
                base.Handle_KeyUp( ke);
            }
            else
            {
                int			cmdIndex = -1;
                if( m_lastUsedFontsCount == 0)
                    cmdIndex = GetCmdIndex( EditingControl.Text);
                else
                    cmdIndex = GetCmdIndex( EditingControl.Text, m_lastUsedFontsCount+2, m_cmdGrpFonts.Count-1);
                // minIndex is the first real font, so the backward walk never enters the headers
                // or the recent section.
                int         minIndex = 0;
                if( m_lastUsedFontsCount > 0)
                    minIndex = m_lastUsedFontsCount + 2;

                // On the first real font nothing moves. Unknown text (-1) jumps to the last font
                // in the list.
                if(    (cmdIndex > minIndex)
                    && (cmdIndex < m_cmdGrpFonts.Count))
                { 
                    cmdIndex--;
                    while( cmdIndex >= minIndex)
                    {
                        DefaultEditorCommand editCmd = m_cmdGrpFonts[cmdIndex] as DefaultEditorCommand;
                        if( editCmd != null)
                        {
                            SetTextWithoutAutoFill( editCmd.Text);
                            break;
                        }
                        cmdIndex--;
                    }
                }
                else if(    (cmdIndex == -1)
                         && (m_cmdGrpFonts.Count > 0))
                {
                    SetTextWithoutAutoFill( m_cmdGrpFonts[m_cmdGrpFonts.Count-1].Text);
                }
                ke.Handled = true;;
            }
        }

        public string[]         LastUsedFontNames
        {
            get
            {
                string[]        lastUsedFontNames = new string[m_lastUsedFontsCount];
                for( int s = 0;  s < m_lastUsedFontsCount; s++)
                {
                    // s+1 skips the "last used" header at index 0.
                    lastUsedFontNames[s] = m_cmdGrpFonts[s+1].Text;
                }
                return lastUsedFontNames;
            }
            set
            {
                // Names are replayed from last to first so that value[0] ends up newest at index
                // 1. Duplicates collapse into one entry. With more than six names, only
                // value[0..5] remain.
                for( int fontNum = value.Length-1; fontNum >= 0; fontNum--)
                    SetNewUsedFontName( value[fontNum]);
            }
        }

        public override bool StopEditing()
        {
            // Only a successful stop records the text as recently used.
            bool stopEditOkay = base.StopEditing();
            if( stopEditOkay)
                SetNewUsedFontName( EditingControl.Text);
            return stopEditOkay;
        }

        public override bool IsValidInput()
        {
            // An unknown name shows the error box and returns false; empty text is accepted.
            try
            {
                IsValidFontName();
                return true;
            }
            catch( Valrozo.Exc.StnException x)
            {
                ShowInputErrorMessageBox( x);
            }
            return false;
        }

        private void IsValidFontName()
        {
            if( (EditingControl.Text != null) && (EditingControl.Text.Length > 0))
            {
                // Searches the whole group, headers included, but only editor commands can match.
                int        insertIndex = GetCmdIndex(  EditingControl.Text);
                if( insertIndex < 0)
                    throw new Valrozo.Exc.StnException( CXResMan.RM.GetString( "msgEdFontUnknownM"), CXResMan.RM.GetString( "msgEdFontUnknownH"), new CXHelpAttribute( "hdlgErrEdFontUnknown"));
            }
        }

        private int         GetCmdIndex( string aFontName)
        {
            return GetCmdIndex(  aFontName, 0, m_cmdGrpFonts.Count-1);
        }

        /// <summary>
        /// Both ends of the range are inclusive. Matching is exact and case-sensitive, and -1 means
        /// no match.
        /// </summary>
        private int         GetCmdIndex( string aFontName, int aStartIndex, int anEndIndex)
        {
            int             cmdIndex = -1;
            for( int cmdPos = aStartIndex; cmdPos <= anEndIndex; cmdPos++)
            {
                DefaultEditorCommand   curFontCmd = m_cmdGrpFonts[cmdPos] as DefaultEditorCommand;
                if( curFontCmd != null)
                {
                    if(    curFontCmd.Text.Equals( aFontName))
                    {
                        cmdIndex = cmdPos;
                        break;
                    }
                }
            }
            return cmdIndex;
        }

        /// <summary>
        /// The wait cursor covers the first build of the system font list, which can take a while;
        /// later calls reuse the static form and set it to this instance's command group.
        /// </summary>
        protected override CXSubForm GetDropDownSubForm()
		{
			// Only the first request builds the form. Later calls reuse it and point it at this
			// instance's command group.
			if( sm_sfCxFontNameEditor == null)
			{
                System.Windows.Forms.Form currForm = CXWinApplication.CurrentApplication.StartWindow;
                currForm.Cursor = Cursors.WaitCursor;
                try
                {
                    CXMenuForm                      cmdForm = null;
                    CXCommandGroup                  cmdGrp = MenuFontCmds;
                    if( cmdGrp != null)
                    {
                        CxFontNameRenderer          cmdRend = new CxFontNameRenderer( typeof( CXGenericCommand));
                        cmdForm = new CXMenuForm( cmdRend);
                        cmdForm.DisposeRestricted = true;
                        cmdForm.OnlyHideForm = true;
                        cmdForm.CmdGroup = cmdGrp;

                        sm_sfCxFontNameEditor = cmdForm;
                    }
                }
                finally
                {
                    // The cursor is restored even if building the list throws.
                    currForm.Cursor = Cursors.Default;
                }
            }
            else
            {
                ((CXMenuForm) sm_sfCxFontNameEditor).CmdGroup = MenuFontCmds;
            }
			return sm_sfCxFontNameEditor;
        }

        protected override EditButtonType  GetButtonType()
        {
            return EditButtonType.Combo;
        }

        protected override void PrepareDropDownWindow()
        {
            CXMenuItemGrpCtl     cmdCtl = DropDownWindow.MainControl as CXMenuItemGrpCtl;
            if( cmdCtl != null)
            {
                // The list is scrolled to the top first. The check mark goes on the first match
                // from index 0, which is the recent copy when the font is also in the recent
                // section.
                cmdCtl.EnsureItemVisibility( 0);
                int             editCmdPos = GetCmdIndex( EditingControl.Text);

                cmdCtl.UnCheckAll();
                cmdCtl.Check( editCmdPos);
            } 
        }

        protected override bool   CanHandleAutoFill
        {
            get
            {
                return true;
            }
        }

        protected override  MatchingValue  FindMatchingValueString( string aLowerCaseString, int anInsertIndex)
        {
            string matchingString = null;
            foreach( CXCommandElement cmdElem in m_cmdGrpFonts)
            { 
                DefaultEditorCommand editCmd = cmdElem as DefaultEditorCommand;
                if( editCmd != null)
                {				
                    // Recent fonts come before the full list. Because the first prefix match wins,
                    // a recent "Verdana" beats an earlier font in the full list that also starts
                    // with "v".
                    if(     (editCmd.Text != null) && editCmd.Text.ToLower().StartsWith( aLowerCaseString))
                    {
                        matchingString = editCmd.Text;
                        break;
                    }
                }
            }
            return new MatchingValue( matchingString, anInsertIndex);
        }

        private CXCommandGroup  MenuFontCmds
        {
            get
            {
                if( m_cmdGrpFonts == null)
                {
                    m_cmdGrpFonts = new CXCommandGroup( "grpFonts", false, false);
                    // Filled once, in the order CXEnvironment.FullSystemFonts returns.
                    foreach( string curFontName in CXEnvironment.FullSystemFonts)
                    {
                        m_cmdGrpFonts.add( new DefaultEditorCommand( this, curFontName));
                    }
                }
                return m_cmdGrpFonts;
            }
        }

        private void        SetNewUsedFontName( string aFontName)
        {
            // Null or empty names are ignored, and the name is not checked against the font list
            // here.
            if( (aFontName != null) && (aFontName.Length > 0))
            {
                bool     insertUsedFont = true;
                // The first recorded font adds both headers: after this, "last used" is at 0 and
                // "all" at 1, and the insert below puts the font between them.
                if( m_lastUsedFontsCount == 0)
                { 
                    // add categories
                    CXCategoryCommand   cmd = new CXCategoryCommand();
                    cmd.Text = CXResMan.RM.GetString( "cmdEdFontLastUsed");
                    MenuFontCmds.insert( 0, cmd);
                    cmd = new CXCategoryCommand();
                    cmd.Text = CXResMan.RM.GetString( "cmdEdFontAll");
                    MenuFontCmds.insert( 1, cmd);
                }
                else
                {
                    int      insertPos = GetCmdIndex( aFontName, 1, m_lastUsedFontsCount);
                    // Already the newest entry, so nothing changes.
                    if( insertPos == 1)
                    {
                        insertUsedFont = false;
                    }
                    else if( insertPos > 1)
                    {
                        // The font moves to the top. For example, recent [A,B,C] and using C: C is
                        // removed from index 3, then reinserted at 1, giving [C,A,B].
                        CXCommandElement            elemToRmv = m_cmdGrpFonts[insertPos];
                        m_cmdGrpFonts.remove( elemToRmv);
                        m_lastUsedFontsCount--;
                    }
                    else if(    (insertPos < 0)
                             && (m_lastUsedFontsCount >= STN_MAXSTOREDUSEDFONTS))
                    {
                        // When the count equals the cap, index STN_MAXSTOREDUSEDFONTS is the
                        // oldest recent font, which makes room for the new one.
                        CXCommandElement        elemToRmv = m_cmdGrpFonts[STN_MAXSTOREDUSEDFONTS];
                        m_cmdGrpFonts.remove( elemToRmv);
                        m_lastUsedFontsCount--;
                    }

                }
                if( insertUsedFont)
                {
                    MenuFontCmds.insert( 1, new DefaultEditorCommand( this, aFontName));
                    m_lastUsedFontsCount++;
                }
            }
        }

        /// <summary>
        /// Cap on stored recent fonts. Being static, it is shared by all instances.
        /// </summary>
        private     static int      STN_MAXSTOREDUSEDFONTS = 6;
	}
}
