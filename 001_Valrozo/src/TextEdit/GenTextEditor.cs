/*
 * A Windows Forms control that hosts a CustomRichTextCtl filling its area plus an EditorMargin. It
 * exposes the inner box's text, selection, caret and clipboard operations through ICXTextEditor.
 * Subclasses choose the inner control by overriding GetNewTextControl and add setup in
 * InitTextControl; the base constructor calls both before any subclass constructor body runs. Key
 * events of the inner control are forwarded to the empty virtual HandleTextKey methods. There is
 * no edit session: it never reports pending changes, always accepts input and can always stop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Valrozo.CYREZA.Ctls.CtxMenu;
using Valrozo.CYREZA.Ctls.TextEdit;
using Valrozo.TextEdit.Base;
using Valrozo.Main;

namespace Valrozo.TextEdit
{
    public abstract class GenTextEditor : System.Windows.Forms.Control, ICXTextEditor
    {
        /// <summary>
        /// Created by GetNewTextControl in L_Init and cleared by L_Dispose; once it is null, only
        /// the Text property still has a fallback.
        /// </summary>
        private CustomRichTextCtl m_textControl;
        private EditorMargin m_marginCtl;

        /// <summary>
        /// The three paint styles make the host paint double buffered and only in WM_PAINT.
        /// Selectable false keeps the host from taking focus itself, so the inner text control gets
        /// it.
        /// </summary>
        public GenTextEditor()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.Selectable, false);

            L_Init();
        }

        /// <summary>
        /// Releases the margin and the inner control and unhooks the key handlers. Clearing
        /// m_textControl makes a second call a no-op. The other forwarding members read
        /// m_textControl directly and so need it to still exist.
        /// </summary>
        internal virtual void L_Dispose()
        {
            if (m_textControl != null)
            {
                m_marginCtl.L_Dispose();
                m_marginCtl.Dispose();

                m_textControl.KeyDown -= new KeyEventHandler(OnKeyDown_textControl);
                m_textControl.KeyPress -= new KeyPressEventHandler(OnKeyPress_textControl);
                m_textControl.KeyUp -= new KeyEventHandler(OnKeyUp_textControl);

                m_textControl.Dispose();
                m_textControl = null;
            }
        }

        /// <summary>
        /// Runs from the constructor, so GetNewTextControl and InitTextControl overrides execute
        /// before the derived constructor body and cannot rely on fields that body sets.
        /// </summary>
        private void L_Init()
        {
            m_textControl = GetNewTextControl();
            m_marginCtl = new EditorMargin(this);

            // The selection stays visible while focus is elsewhere.
            m_textControl.HideSelection = false;

            m_textControl.Dock = DockStyle.Fill;
            m_textControl.KeyDown += new KeyEventHandler(OnKeyDown_textControl);
            m_textControl.KeyPress += new KeyPressEventHandler(OnKeyPress_textControl);
            m_textControl.KeyUp += new KeyEventHandler(OnKeyUp_textControl);

            InitTextControl();
            Controls.AddRange(new Control[] { m_textControl, m_marginCtl });
        }

        protected virtual void InitTextControl()
        {
        }

        protected virtual CustomRichTextCtl GetNewTextControl()
        {
            return new CustomRichTextCtl(CustomRichTextCtl.Mode.Text);
        }


        /// <summary>
        /// These members satisfy ICXTextEditor with fixed answers because nothing is buffered
        /// outside the text control.
        /// </summary>
        public bool HasPendingChanges
        {
            get
            {
                return false;
            }
        }

        public bool IsValidInput()
        {
            return true;
        }
        
        public Boolean StopEditing()
        {
            return true; //Editing can always stop
        }

        public void CancelEditing()
        {
            //We are only a basic text meant for long text editing, thus no edit services are provided
        }

        public CustomRichTextCtl TextControl
        {
            get { return m_textControl; }
        }

        /// <summary>
        /// While the inner control exists, reads and writes go only to it; after L_Dispose they use
        /// the host control's own Text.
        /// </summary>
        public override string Text
        {
            get
            {
                if (m_textControl != null)
                {
                    return m_textControl.Text;
                }
                else return base.Text;
            }
            set
            {
                if (m_textControl != null)
                {
                    m_textControl.Text = value;
                }
                else
                {
                    base.Text = value;
                }
            }
        }

        public Boolean ReadOnly
        {
            get
            {
                return m_textControl.ReadOnly;
            }
            set
            {
                m_textControl.ReadOnly = value;
            }
        }

        public Boolean WordWrap
        {
            get
            {
                return m_textControl.WordWrap;
            }
            set
            {
                m_textControl.WordWrap = value;
            }
        }

        public RichTextBoxScrollBars ScrollBars
        {
            get
            {
                return m_textControl.ScrollBars;
            }
            set
            {
                m_textControl.ScrollBars = value;
            }
        }

        public Boolean AcceptsTab
        {
            get
            {
                return m_textControl.AcceptsTab;
            }
            set
            {
                m_textControl.AcceptsTab = value;
            }
        }

        public int CaretLine
        {
            get
            {
                return m_textControl.CaretLine;
            }
        }

        public int CaretColumn
        {
            get
            {
                return m_textControl.CaretColumn;
            }
        }

        public int SelectionStart
        {
            get
            {
                return m_textControl.SelectionStart;
            }
            set 
            {
                m_textControl.SelectionStart = value;
            }
        }

        public int SelectionLength
        {
            get
            {
                return m_textControl.SelectionLength;
            }
            set 
            {
                m_textControl.SelectionLength = value;
            }
        }

        public void TextCut()
        {
            m_textControl.Cut();
        }

        public void TextCopy()
        {
            m_textControl.Copy();
        }

        public void TextPaste()
        {
            m_textControl.Paste();
        }

        protected virtual void HandleTextKeyDown(KeyEventArgs e)
        {

        }

        protected virtual void HandleTextKeyPress(KeyPressEventArgs e)
        {

        }

        protected virtual void HandleTextKeyUp(KeyEventArgs e)
        {

        }

        /// <summary>
        /// The private handlers only forward, so a subclass reacts to keys by overriding
        /// HandleTextKeyDown, HandleTextKeyPress or HandleTextKeyUp.
        /// </summary>
        private void OnKeyDown_textControl(object sender, KeyEventArgs e)
        {
            HandleTextKeyDown(e);
        }

        private void OnKeyPress_textControl(object sender, KeyPressEventArgs e)
        {
            HandleTextKeyPress(e);
        }

        private void OnKeyUp_textControl(object sender, KeyEventArgs e)
        {
            HandleTextKeyUp(e);
        }

    }
}
