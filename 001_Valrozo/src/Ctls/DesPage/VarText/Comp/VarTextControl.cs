/*
 * Provides the base node of a tree of variable-text input elements. Each node holds a unique ID, a
 * string value, a label and child nodes. Lookups, value reads and writes, value collection and
 * focus search walk the tree depth-first, visiting this node before its children in order.
 * Root-level services (VarRoot, Alignment, IsHorizontalAlignment, FireValueChanged) are forwarded
 * up the parent chain until a node overrides them. BuildWinControl creates the WinForms controls
 * from the top down. Layout stacks each child vertically by appending its occupied rectangle to a
 * shared list, which the next child reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Valrozo.CYREZA;
using System.Windows.Forms;
using Valrozo.Main;
using System.Drawing;

namespace Valrozo.Ctls.DesPage.VarText.Comp {
    public class VarTextControl {
        /// <summary>
        /// Layout gaps in pixels: STN_VDIST_GRPELS between stacked elements and STN_VDIST_LBLCTL
        /// between a label and its control.
        /// </summary>
        protected const int STN_VDIST_GRPELS = 6;
        protected const int STN_VDIST_LBLCTL = 1;
        protected const int STN_MINWIDTH = 100;
        protected const int STN_MAXWIDTH = 300;
        /// <summary>
        /// Set by AddControl on the child and cleared on disposal. A null parent makes the
        /// forwarding members throw.
        /// </summary>
        private VarTextControl  m_parent;
        private List<VarTextControl> m_vtControls;

        private string          m_id;
        private string          m_buildByInstrType;
        private string          m_value;
        private string          m_labelText;
        private string          m_defaultValue;
        private int             m_minWidth;
        private int             m_maxWidth;
        
        /// <summary>
        /// An empty ID is rejected like a null one. An empty build type is accepted, and only null
        /// is rejected.
        /// </summary>
        public VarTextControl(string anID, string aBuildByInstrType) {
            if (string.IsNullOrEmpty(anID)) {
                throw new ArgumentNullException("VarControlID");
            }
            if (aBuildByInstrType == null) {
                throw new ArgumentNullException("VarControlBuildBy");
            }
            m_id = anID;
            m_buildByInstrType = aBuildByInstrType;
            L_Init();
        }

        /// <summary>
        /// The null check on the child list makes a second call do nothing, because the first call
        /// nulls the list and the parent link.
        /// </summary>
        public virtual void L_Dispose() {
            if (m_vtControls != null) {
                DisposeSubControls();
                m_vtControls = null;
                m_parent = null;
            }
        }

        protected void DisposeSubControls() {
            if (m_vtControls != null) {
                // Walking backwards lets RemoveAt drop each child without shifting the entries not
                // yet visited.
                for (int i = m_vtControls.Count - 1; i >= 0; i--) {
                    m_vtControls[i].L_Dispose();
                    m_vtControls.RemoveAt(i);
                }
            }
        }

        private void L_Init() {
            m_vtControls = new List<VarTextControl>();
        }

        protected virtual VarTextControl L_CloneDef() {
            return null;
        }
        /// <summary>
        /// Copies only the value and label text, then appends a clone of each child through
        /// AddControl. That call applies the same ID validation as any other add.
        /// </summary>
        protected void CloneControlDef(VarTextControl aDestCtl) {
            aDestCtl.m_value = m_value;
            aDestCtl.m_labelText = m_labelText;
            for (int i = 0; i < m_vtControls.Count; i++) {
                VarTextControl childCtl = m_vtControls[i].L_CloneDef();
                aDestCtl.AddControl(childCtl);
            }
        }

        public List<VarTextControl> VarTxtControls { get { return m_vtControls; } }

        /// <summary>
        /// The ID is checked against the whole tree reached through VarRoot, not only against
        /// siblings. A duplicate raises CXStnException before the list or the parent link changes.
        /// </summary>
        public void AddControl(VarTextControl aCtl) {
            ValidateCtlAsPossibleChild(aCtl);
            m_vtControls.Add(aCtl);
            aCtl.SetParent(this);
        }
         
        public VarTextControl Parent { get { return m_parent; } }
        public string ID { get { return m_id; }}
        public string BuildByInstrType { get { return m_buildByInstrType; } }

        public string LabelText { 
            get { return m_labelText; }
            set { m_labelText = value; }
        }

        /// <summary>
        /// The default is copied into the value only while the value is null or empty. It bypasses
        /// the Value setter, so no change notification fires. For example, a stored value of "x"
        /// stays "x".
        /// </summary>
        public string DefaultValue {
            get { return m_defaultValue; }
            set {
                m_defaultValue = value;
                if (string.IsNullOrEmpty(m_value)) {
                    m_value = m_defaultValue;
                }
            }
        }

        /// <summary>
        /// Get/set the minimun width of the control.
        /// </summary>
        public int MinWidth {
            get { return m_minWidth; }
            // Zero, negative and unchanged values are ignored. Raising the minimum above the
            // maximum pulls the maximum up to match. For example, with max 50, setting min 100
            // gives max 100.
            set {
                if (m_minWidth != value && value > 0) {
                    m_minWidth = value;
                    if (m_maxWidth < m_minWidth) {
                        m_maxWidth = m_minWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Get/set the max width of the control.
        /// </summary>
        public int MaxWidth {
            get { return m_maxWidth; }
            // Lowering the maximum below the minimum pulls the minimum down with it. Both fields
            // start at 0 until a positive value is set.
            set {
                if (m_maxWidth != value && value > 0) {
                    m_maxWidth = value;
                    if (m_maxWidth < m_minWidth) {
                        m_minWidth = m_maxWidth;
                    }
                }
            }
        }

        /// <summary>
        /// The base getter always reports true, and the setter only passes the state on to every
        /// child.
        /// </summary>
        public virtual bool Enabled { 
            get { return true; } 
            set {
                SetChildrenEnabled(value);
            }
        }
        /// <summary>
        /// Tells children whether this node allows them to be enabled. The base always allows it,
        /// and derived nodes such as the check box can add conditions.
        /// </summary>
        internal virtual bool ChildrenEnabled { get { return true; } }

        protected void SetChildrenEnabled(bool aValue) {
            for (int i = 0; i < m_vtControls.Count; i++) {
                m_vtControls[i].Enabled = aValue;
            }
        }
        
        protected string TranslatedLabelText {
            get {
                // A translation that is null or empty falls back to the raw label text.
                string translated = ProjHandler.Inst.ProjectGlobalizer.GetTranslationWithRemovedSortPrefix(m_labelText);
                if (string.IsNullOrEmpty(translated)) {
                    translated = m_labelText;                    
                }
                return translated;
            }
        }

        protected void SetParent(VarTextControl aCtl) {
            m_parent = aCtl;
        }
        protected virtual void ValidateCtlAsPossibleChild(VarTextControl aCtl) {
            if (VarRoot.ContainsID(aCtl.ID)) {
                string msg = CXResMan.RM.GetString("msgProcInstrIDUniqErr");
                msg = string.Format(msg, aCtl.ID);
                throw new CXStnException(msg);
            }
        }
        
        /// <summary>
        /// Builds controls parent first, then each child in list order. Derived classes create
        /// their own controls before calling this.
        /// </summary>
        protected virtual void BuildWinControl() {
            for (int i = 0; i < m_vtControls.Count; i++) {
                m_vtControls[i].BuildWinControl();
            }
        }
        protected virtual bool HasValue { get { return true; } }
        /// <summary>
        /// Returns the first non-null match found depth-first. A node whose HasValue is false is
        /// not matched by its own ID, but its children are still searched. Returns null when the ID
        /// is absent.
        /// </summary>
        protected string GetValue(string aCompID) {
            string ret = null;
            if (HasValue && m_id == aCompID) {
                ret = Value;
            } else {
                for (int i = 0; i < m_vtControls.Count; i++) {
                    ret = m_vtControls[i].GetValue(aCompID);
                    if (ret != null) {
                        break;
                    }
                }
            }
            return ret; 
        }
        
        /// <summary>
        /// Unlike GetValue, HasValue is not checked here. The first node with the ID is updated,
        /// and false means no node matched.
        /// </summary>
        protected bool SetValue(string aCompID, string aValue) {
            bool success = false;
            if (m_id == aCompID) {
                Value = aValue;
                success = true;
            } else {
                for (int i = 0; i < m_vtControls.Count; i++) {
                    success = m_vtControls[i].SetValue(aCompID, aValue);
                    if (success) {
                        break;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// The Runtime value of this control.
        /// The UIValue property is the user visible representation of this value
        /// </summary>
        protected virtual string Value { 
            // A null stored value reads as "", so callers receive an empty string in place of
            // null.
            get{
                if (m_value == null) {
                    return "";
                } else
                return m_value; 
            }
            // Null is normalised to "". The change is forwarded up the parent chain only when the
            // text actually differs, so setting the same value twice notifies once.
            set { 
                string val = value;
                if (val == null) val = "";
                if (m_value != val) {
                    m_value = val;
                    FireValueChanged(m_id, m_value);
                }
            }
        }
        
        /// <summary>
        /// The UI representation of the Value.
        /// </summary>
        protected virtual string UIValue {
            get{ return Value; }
        }
        protected virtual string TranslatedUIValue {
            get { return Value; }
        }

        /// <summary>
        /// Adds each valued node's ID and value, depth-first. Dictionary.Add throws
        /// ArgumentException if an ID is already present in the dictionary passed in.
        /// </summary>
        protected void CollectAllValues(Dictionary<string, string> aValueDict) {
            if (HasValue) {
                aValueDict.Add(m_id, Value);
            }
            for (int i = 0; i < m_vtControls.Count; i++) {
                m_vtControls[i].CollectAllValues(aValueDict);
            }
        }
        
        /// <summary>
        /// Appends one two-element entry per valued node, holding the label followed by the shown
        /// value, in depth-first order. The translated flag selects the translated label and value
        /// or the raw ones.
        /// </summary>
        protected virtual void GetActiveLabelValueList(List<string[]> aList, bool translated) {
            if (HasValue) {
                if (translated) {
                    aList.Add(new string[] { TranslatedLabelText, TranslatedUIValue });
                } else {
                    aList.Add(new string[] { m_labelText, UIValue });
                }
            }
            for (int i = 0; i < m_vtControls.Count; i++) {
                m_vtControls[i].GetActiveLabelValueList(aList, translated);
            }
        }
        
        internal bool ContainsID(string anID) {
            return GetVarTextControl(anID) != null;
        }
        /// <summary>
        /// Checks this node first, then each child subtree in order, and returns the first match or
        /// null.
        /// </summary>
        internal VarTextControl GetVarTextControl(string anID) {
            VarTextControl ret = null;
            if (m_id == anID) {
                ret = this;
            } else {
                for (int i = 0; i < m_vtControls.Count; i++) {
                    ret = m_vtControls[i].GetVarTextControl(anID);
                    if (ret != null) {
                        break;
                    }
                }
            }
            return ret; 
        }

        /// <summary>
        /// These members forward to the parent and are expected to be overridden at the top of the
        /// tree. If no node overrides them, the node without a parent throws
        /// NullReferenceException.
        /// </summary>
        protected virtual VarTextRoot VarRoot { get { return m_parent.VarRoot; } }
        internal virtual Control WinContainer { get { return null; } }
        public virtual VarAlignment Alignment { get { return m_parent.Alignment; } }

        protected virtual void FireValueChanged(string aVarControlID, string aValue) {
            m_parent.FireValueChanged(aVarControlID, aValue);
        }

        /// <summary>
        /// Stops at the first child that accepts focus, and returns false when none does or there
        /// are no children.
        /// </summary>
        protected virtual bool SetInnerFocus() {
            bool success = false;
            for (int i = 0; i < m_vtControls.Count; i++) {
                success = m_vtControls[i].SetInnerFocus();
                if (success) {
                    break;
                }
            }
            return success;
        }

        protected virtual bool IsHorizontalAlignment { get { return m_parent.IsHorizontalAlignment;} }
        /// <summary>
        /// Returns the widest minimum among the children, or 0 with none.
        /// </summary>
        protected virtual int GetTotalMinWidth() {
            int width = 0;
            for (int i = 0; i < m_vtControls.Count; i++) {
                width = Math.Max(width, m_vtControls[i].GetTotalMinWidth());
            }
            return width;
        }

        /// <summary>
        /// Each child appends the rectangle it filled, and the next child stacks below the last
        /// one. The result spans from the bounds' top-left corner to the furthest right and bottom
        /// edges reached. With no children this is a zero-size rectangle at that corner.
        /// </summary>
        protected Rectangle ArrangeCtls(Rectangle aTotalBounds) {
            Rectangle ret = Rectangle.Empty;
            List<Rectangle> filledAreasList = new List<Rectangle>();
            for (int i = 0; i < m_vtControls.Count; i++) {
                m_vtControls[i].ArrangeCtls(aTotalBounds, filledAreasList);
            }
            int maxRight = aTotalBounds.Left; int maxBottom = aTotalBounds.Top;
            for (int i = 0; i < filledAreasList.Count; i++) {
                maxRight = Math.Max(maxRight, filledAreasList[i].Right);
                maxBottom = Math.Max(maxBottom, filledAreasList[i].Bottom);
            }
            ret = new Rectangle(aTotalBounds.Left, aTotalBounds.Top, maxRight - aTotalBounds.Left, maxBottom - aTotalBounds.Top);
            return ret;
        }
        
        /// <summary>
        /// In the base class this adds no area, so a node that does not override it takes no space
        /// in the stack.
        /// </summary>
        protected virtual void ArrangeCtls(Rectangle aTotalBounds, List<Rectangle> aFilledAreasList) {
        }
        
        /// <summary>
        /// Places an optional label and its input control as one row. Horizontal alignment puts the
        /// label beside the control, and vertical alignment puts it above. The occupied rectangle
        /// is then appended for the next element.
        /// </summary>
        protected void CoreArrangeCtls(Rectangle aTotalBounds, List<Rectangle> aFilledAreasList, Label aLabel, Control anIOCtl) {
            int overAllWidth = aTotalBounds.Width;
            int overAllHeight = anIOCtl.Height;
            
            int x = aTotalBounds.Left;
            int y = aTotalBounds.Top;
            if (aFilledAreasList.Count > 0) {
                y = aFilledAreasList[aFilledAreasList.Count - 1].Bottom + STN_VDIST_GRPELS;
            }
            int setX = x;
            int setY = y;
            int remainingWidth = overAllWidth;
            
            if (IsHorizontalAlignment) {
                if (aLabel != null) {
                    int labelY = y;
                    // Centres the shorter of label and control vertically. For example, a control
                    // 21 high and a label 13 high give round(10.5 - 6.5) = 4, so the label moves
                    // down 4 pixels.
                    int vOffset = (int)Math.Round((double)(anIOCtl.Height / 2f - aLabel.Height / 2f));
                    if (vOffset > 0) {
                        labelY += vOffset;
                    } else {
                        // When the label is taller, the control moves down by the size of the
                        // negative offset and the row takes the label height.
                        setY -= vOffset;
                        overAllHeight = aLabel.Height;
                    }
                    aLabel.Location = new Point(x, labelY);
                    setX += aLabel.Width;
                    remainingWidth -= aLabel.Width;
                }
                // The control's width is capped at MaxWidth and the excess is trimmed from the row
                // width. For example, 400 wide with an 80-pixel label and MaxWidth 300 gives
                // surplus 20, a 300-pixel control and a 380-pixel row. While MaxWidth is still 0,
                // the control gets width 0.
                int surplus = remainingWidth - MaxWidth;
                if (surplus > 0) {
                    remainingWidth -= surplus;
                    overAllWidth -= surplus;
                }
                anIOCtl.Width = remainingWidth;
            } else {
                // In vertical mode the control is capped the same way. The label goes on top, and
                // the row grows by the label height plus STN_VDIST_LBLCTL.
                anIOCtl.Width = Math.Min(remainingWidth, MaxWidth);
                if (aLabel != null) {
                    aLabel.Location = new Point(setX, setY);
                    overAllWidth = Math.Max(aLabel.Width, anIOCtl.Width);
                    overAllHeight = overAllHeight + aLabel.Height + STN_VDIST_LBLCTL;
                    setY = setY + aLabel.Height + STN_VDIST_LBLCTL;
                }
            }
            
            anIOCtl.Location = new Point(setX, setY);
            aFilledAreasList.Add(new Rectangle(x, y, overAllWidth, overAllHeight));
        }
    }
}
