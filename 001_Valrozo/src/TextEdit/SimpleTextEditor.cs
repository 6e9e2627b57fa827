/*
 * A text editor whose inner control runs in Rtf mode with a shared default font. It offers the
 * advanced context menu but not advanced paste, and sends clicked links to the main window's
 * browser.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Valrozo.CYREZA.Ctls.CtxMenu;
using Valrozo.CYREZA.Ctls.TextEdit;
using Valrozo.TextEdit.Base;
using Valrozo.Main;

namespace Valrozo.TextEdit
{
    public class SimpleTextEditor : GenTextEditor, ICXTextContextMenuContainer
    {
        /// <summary>
        /// Created by the first instance and then shared by every later instance; no editor
        /// disposes it.
        /// </summary>
        private static Font sm_defaultFont;

        public SimpleTextEditor()
        {
            L_Init();
        }

        /// <summary>
        /// The LinkClicked handler added in InitTextControl is removed only while TextControl
        /// exists, so a second call also skips the base method.
        /// </summary>
        internal override void L_Dispose()
        {
            if (TextControl != null)
            {
                TextControl.LinkClicked -= new LinkClickedEventHandler(OnLinkClicked_TextControl);

                base.L_Dispose();
            }
        }

        /// <summary>
        /// Runs after the base constructor has created TextControl, so the font can be set
        /// directly.
        /// </summary>
        private void L_Init()
        {

            if (sm_defaultFont == null)
            {
                sm_defaultFont = new Font("Microsoft Sans Serif", 8.25F);

            }

            TextControl.Font = sm_defaultFont;
        }

        public TextBoxBase ContextMenuCaller
        {
            get { return TextControl; }
        }

        public Boolean HasAdvancedContextMenu
        {
            get { return true; }
        }

        public Boolean CanDoAdvancedPaste
        {
            get { return false; }
        }

        protected override void InitTextControl()
        {
            TextControl.LinkClicked += new LinkClickedEventHandler(OnLinkClicked_TextControl);
        }

        protected override CustomRichTextCtl GetNewTextControl()
        {
            return new CustomRichTextCtl(CustomRichTextCtl.Mode.Rtf);
        }

        /// <summary>
        /// A link opens only when the start window is a MainForm with a TWBrowser; otherwise the
        /// click is ignored.
        /// </summary>
        private void OnLinkClicked_TextControl(object sender, LinkClickedEventArgs e)
        {
            MainForm aMainForm = Valrozo.CYREZA.CXWinApplication.CurrentApplication.StartWindow as MainForm;
            if (aMainForm != null && aMainForm.TWBrowser != null)
            {
                aMainForm.TWBrowser.ShowLink(e.LinkText);
            }
        }
    }
}
