/*
 * Implements a check-box element of the variable-text control tree. Its value is stored as the
 * string "true" or "false", and an empty value reads as "false". Child elements are placed in a
 * panel that is indented by the check box's height, and they are enabled only while the box is
 * checked and enabled. User toggles flow from the CheckBox event into Value and then to the
 * children's enabled state. Programmatic Value changes update the CheckBox without re-entering
 * that event path.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Valrozo.CYREZA;

namespace Valrozo.Ctls.DesPage.VarText.Comp {
    public class VarTextCheckBox : VarTextControl {
        private Panel           m_winPanel;
        private CheckBox        m_winCheckBox;
        private LabelAlign      m_labelAlign;
        /// <summary>
        /// Cleared while Value pushes a new state into the CheckBox, so the resulting
        /// CheckedChanged is ignored.
        /// </summary>
        private bool            m_doCheckedChangedEvent;

        public VarTextCheckBox(string anID, string aBuildByInstrType) : base(anID, aBuildByInstrType) {
            L_Init();
        }
        
        /// <summary>
        /// Base disposal runs first and disposes the child elements. The event is then unhooked,
        /// and the WinForms controls are detached from their parents and disposed.
        /// </summary>
        public override void L_Dispose() {
            base.L_Dispose();
            if (m_winCheckBox != null) {
                m_winCheckBox.CheckedChanged -= OnCheckedChanged_winCheckBox;
                if (m_winCheckBox.Parent != null) {
                    m_winCheckBox.Parent.Controls.Remove(m_winCheckBox);
                }                
                m_winCheckBox.Dispose();
                m_winCheckBox = null;
            }
            if (m_winPanel != null) {
                if (m_winPanel.Parent != null) {
                    m_winPanel.Parent.Controls.Remove(m_winPanel);
                }
                m_winPanel.Dispose();
                m_winPanel = null;
            }
        }
        
        private void L_Init() {
            m_doCheckedChangedEvent = true;
        }

        /// <summary>
        /// Carries over the label alignment. CloneControlDef then copies the value and label text
        /// and appends a clone of each child.
        /// </summary>
        protected override VarTextControl L_CloneDef() {
            VarTextCheckBox destVarTxtChkBox = new VarTextCheckBox(ID, BuildByInstrType);
            destVarTxtChkBox.m_labelAlign = m_labelAlign;
            CloneControlDef(destVarTxtChkBox);
            return destVarTxtChkBox;
        }

        /// <summary>
        /// Children build their controls into Parent.WinContainer, so while the panel exists they
        /// are placed inside it rather than in the outer container.
        /// </summary>
        internal override Control WinContainer {
            get {
                if (m_winPanel != null) {
                    return m_winPanel;
                }
                return base.WinContainer;
            }
        }
        public override bool Enabled {
            get {
                if (m_winCheckBox != null) {
                    return m_winCheckBox.Enabled;
                }
                return base.Enabled;
            }
            set {
                if (m_winCheckBox != null) {
                    // The effective state also requires the parent to enable its children. Both
                    // the CheckBox and, through base.Enabled, every child are updated only when
                    // that state actually changes.
                    bool en = value && Parent.ChildrenEnabled;
                    if (en != m_winCheckBox.Enabled) {
                        m_winCheckBox.Enabled = en;
                        base.Enabled = en;
                    }
                } else {
                    base.Enabled = value;
                }
            }
        }
        
        /// <summary>
        /// Children are enabled only when this box is enabled and checked. For example, an enabled
        /// but unchecked box gives false.
        /// </summary>
        internal override bool ChildrenEnabled {
            get {
                return Enabled && Value == "true";
            }
        }        
        public LabelAlign LabelAlign {
            get { return m_labelAlign; }
            set { m_labelAlign = value; }
        }
        
        /// <summary>
        /// Throws ArgumentException when the parent provides no WinForms container. The initial
        /// checked state comes from Value, and the initial enabled state comes from the parent.
        /// </summary>
        protected override void BuildWinControl() {
            Control container = Parent.WinContainer;
            if (container == null) {
                throw new ArgumentException("No container for textbox");
            }
            m_winCheckBox = new CheckBox();
            m_winCheckBox.AutoSize = true;
            m_winCheckBox.Checked = Value == "true";
            m_winCheckBox.CheckedChanged += OnCheckedChanged_winCheckBox;
            m_winCheckBox.Text = TranslatedLabelText;
            m_winCheckBox.Enabled = Parent.ChildrenEnabled;
            
            // Left puts the check mark to the right of the text, and Right puts it to the left.
            // Any other LabelAlign keeps the CheckBox default.
            if (m_labelAlign == LabelAlign.Left) {
                m_winCheckBox.CheckAlign = ContentAlignment.MiddleRight;
            } else if (m_labelAlign == LabelAlign.Right) {
                m_winCheckBox.CheckAlign = ContentAlignment.MiddleLeft;
            }
            
            container.Controls.Add(m_winCheckBox);
            // The panel is created before base.BuildWinControl builds the children, so
            // WinContainer already returns it when they look up their container. With no children,
            // no panel is created.
            if (VarTxtControls.Count > 0) {
                m_winPanel = new Panel();
                container.Controls.Add(m_winPanel);
            }

            base.BuildWinControl();
        }

        protected override bool SetInnerFocus() {
            if (m_winCheckBox != null && m_winCheckBox.Enabled) {
                return m_winCheckBox.Focus();
            }
            return base.SetInnerFocus();
        }
        /// <summary>
        /// A null or empty stored value reads as "false", so the UI, ChildrenEnabled and GetValue
        /// never see an empty string from this control.
        /// </summary>
        protected override string Value { 
            get {
                if (string.IsNullOrEmpty(base.Value)) {
                    return "false";
                } else {
                    return base.Value;
                } 
            }
            set {
                base.Value = value;
                if (m_winCheckBox != null) {
                    m_doCheckedChangedEvent = false;
                    m_winCheckBox.Checked = value == "true";
                    m_doCheckedChangedEvent = true;
                }
            } 
        }
        /// <summary>
        /// "true" shows as the genYesString resource. Every other value shows as genNoString.
        /// </summary>
        protected override string TranslatedUIValue {
            get {
                string ret = Value;
                if (ret == "true") {
                    ret = CXResMan.RM.GetString("genYesString");
                } else {
                    ret = CXResMan.RM.GetString("genNoString");
                }
                return ret;
            }
        }
        /// <summary>
        /// With children, the width needed is the indent (the box height) plus the children's
        /// widest minimum. For example, a box 120 wide and 17 high with children needing 100 gives
        /// max(120, 117) = 120.
        /// </summary>
        protected override int GetTotalMinWidth() {
            int width = m_winCheckBox.Width;
            if (m_winPanel != null) {
                width = Math.Max(width, m_winCheckBox.Height + base.GetTotalMinWidth());
            }
            return width;
        }

        protected override void ArrangeCtls(Rectangle aTotalBounds, System.Collections.Generic.List<Rectangle> aFilledAreasList) {
            int overAllWidth = aTotalBounds.Width;
            int overAllHeight = m_winCheckBox.Height;
            
            int x = aTotalBounds.Left;
            int y = aTotalBounds.Top;
            if (aFilledAreasList.Count > 0) {
                // The box is stacked below the last area already placed, leaving a gap of
                // STN_VDIST_GRPELS.
                y = aFilledAreasList[aFilledAreasList.Count - 1].Bottom + STN_VDIST_GRPELS;
            }
            
            m_winCheckBox.Left = x;
            m_winCheckBox.Top = y;
            
            Rectangle bounds = m_winCheckBox.Bounds;
            if (m_winPanel != null) {
                // The panel is indented by the box height and sits STN_VDIST_LBLCTL below the box.
                // It starts 10 high, and then shrinks or grows to the area its children actually
                // fill.
                m_winPanel.Bounds = new Rectangle(m_winCheckBox.Left + m_winCheckBox.Height, m_winCheckBox.Bottom + STN_VDIST_LBLCTL, overAllWidth - m_winCheckBox.Height, 10);
                Rectangle childsAreaRect = ArrangeCtls(m_winPanel.ClientRectangle);
                m_winPanel.Size = childsAreaRect.Size;
                overAllWidth = m_winCheckBox.Height + m_winPanel.Width;
                overAllWidth = Math.Max(overAllWidth, m_winCheckBox.Width);
                overAllHeight = m_winCheckBox.Height + m_winPanel.Height;
                // The reported area covers the box and the panel, plus a trailing group gap.
                bounds = new Rectangle(x, y, overAllWidth, overAllHeight + STN_VDIST_GRPELS);
            }
            aFilledAreasList.Add(bounds);
        }
        
        /// <summary>
        /// A user toggle stores "true" or "false", which raises the value-change notification up
        /// the tree, and then enables or disables the children to match.
        /// </summary>
        private void OnCheckedChanged_winCheckBox(object sender, EventArgs e) {
            if (m_doCheckedChangedEvent) {
                if (m_winCheckBox.Checked) {
                    Value = "true";
                } else {
                    Value = "false";
                }
                SetChildrenEnabled(m_winCheckBox.Checked);
            }
        }
    }
}
