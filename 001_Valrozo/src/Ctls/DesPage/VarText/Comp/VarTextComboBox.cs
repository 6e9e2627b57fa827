/*
 * Session control that shows a drop-down-list combo box, with a label when LabelText is set. Items
 * of value and UI value are collected with AddItem and copied into the Windows combo box when
 * BuildWinControl runs. The Value setter replaces values that are not in the list with
 * DefaultValue and then moves the combo box selection to match. A selection made by the user flows
 * back into Value through the SelectedValueChanged handler. A flag mutes that handler while the
 * code itself sets the selection, so the two paths do not call each other in a loop.
 */
namespace Valrozo.Ctls.DesPage.VarText.Comp
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using Valrozo.CYREZA;

    /// <summary>
    /// Combobox control for a session
    /// </summary>
    public class VarTextComboBox: VarTextControl
    {
        /// <summary>
        /// Items in display order. They are copied into the combo box only once, in
        /// BuildWinControl, so items added later through AddItem reach clones and lookups but not
        /// an already built combo box.
        /// </summary>
        List<VarTextListItem> m_cbxItems;
        ComboBox m_winComboBox;
        Label m_winLabel;

        /// <summary>
        /// Set to false only while SyncComboBoxSelectedValue assigns SelectedItem, so the change
        /// event raised by that assignment is not written back into Value.
        /// </summary>
        bool m_doTextChangedEvent;


        /// <summary>
        /// Constructor
        /// </summary>
        public VarTextComboBox( string anID, string aBuildByInstrType )
            : base( anID, aBuildByInstrType )
		{
            L_Init();
		}

        #region Destructor area

        /// <summary>
        /// Free up resources
        /// </summary>
        public override void L_Dispose()
        {
            // The base is released first, then the Windows controls. The handler is detached
            // before the items are cleared and the control is removed from its parent, so these
            // steps cannot push a selection change into Value.
            base.L_Dispose();


            if( m_winComboBox != null )
            {
                m_winComboBox.SelectedValueChanged -= new System.EventHandler( OnSelectedValueChanged_winComboBox );
                m_winComboBox.Items.Clear();
                if( m_winComboBox.Parent != null )
                {
                    m_winComboBox.Parent.Controls.Remove( m_winComboBox );
                }
                m_winComboBox.Dispose();
                m_winComboBox = null;

                // The item list is cleared only inside this branch, so a control that was never
                // built keeps its items.
                m_cbxItems.Clear();
            }
            if( m_winLabel != null )
            {
                if( m_winLabel.Parent != null )
                {
                    m_winLabel.Parent.Controls.Remove( m_winLabel );
                }
                m_winLabel.Dispose();
                m_winLabel = null;
            }
        }

        #endregion // Destructor area

        private void L_Init()
        {
            m_doTextChangedEvent = true;

            m_cbxItems = new List<VarTextListItem>();

            this.MinWidth = 100;
            this.MaxWidth = STN_MAXWIDTH;
        }

        /// <summary>
        /// Clone this control
        /// </summary>
        protected override VarTextControl L_CloneDef()
        {
            // The clone is created as a combo box; the control definition and the item list are copied.
            VarTextComboBox l_ctl = new VarTextComboBox( ID, this.BuildByInstrType );
            // CloneControlDef copies the base definition. The items are re-added through AddItem,
            // so the clone gets its own list of new VarTextListItem objects with the same values.
            this.CloneControlDef( l_ctl );
            foreach( VarTextListItem l_item in m_cbxItems )
            {
                l_ctl.AddItem( l_item.Value, l_item.UIValue );
            }
            return l_ctl;
        }

        #region ITotalSituationControl Members

        /// <summary>
        /// Enable/Disable this control.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Needs a built control, because m_winComboBox is null before BuildWinControl and
                // after L_Dispose.
                return m_winComboBox.Enabled;
            }
            set
            {
                // The requested state is combined with the parent's ChildrenEnabled. For example,
                // setting true while the parent reports false leaves the combo box disabled.
                Boolean l_val = value && this.Parent.ChildrenEnabled;
                if( l_val != m_winComboBox.Enabled )
                {
                    m_winComboBox.Enabled = l_val;
                }
            }
        }

        #endregion // ITotalSituationControl Members

        #region BaseControl methods

        /// <summary>
        /// Bbuilds Windows' controls from the session control 
        /// which it represents.
        /// </summary>
        protected override void BuildWinControl()
        {
            // The parent must supply a Windows container; without one an ArgumentException is
            // thrown.
            Control l_container = this.Parent.WinContainer;
            if( l_container == null )
            {
                throw new ArgumentException( "No container for combobox" );
            }
            // The label is created only for non-empty LabelText and shows the translated text.
            // Otherwise m_winLabel stays null, and layout code receives a null label.
            if( !String.IsNullOrEmpty( this.LabelText ) )
            {
                m_winLabel = new Label();
                m_winLabel.AutoSize = true;
                m_winLabel.Text = TranslatedLabelText;
                l_container.Controls.Add( m_winLabel );
            }
            m_winComboBox = new ComboBox();
            m_winComboBox.Text = this.Value;
            m_winComboBox.Enabled = this.Parent.ChildrenEnabled;
            // DropDownList lets the user pick only listed items, so a selection always maps back
            // to an item's Value.
            m_winComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_winComboBox.Items.AddRange( m_cbxItems.ToArray() );
            // The selection is synced before the handler is attached, so the initial selection
            // does not run the Value setter.
            SyncComboBoxSelectedValue();
            m_winComboBox.SelectedValueChanged += new System.EventHandler( OnSelectedValueChanged_winComboBox );
            l_container.Controls.Add( m_winComboBox );

            // The base runs last, after both Windows controls exist and are in the container.
            base.BuildWinControl();
        }

        protected override bool SetInnerFocus()
        {
            if( ( m_winComboBox != null ) && m_winComboBox.Enabled )
            {
                return m_winComboBox.Focus();
            }
            // Falls back to the base when the combo box is not built or is disabled.
            return base.SetInnerFocus();
        }

        #endregion // BaseControl methods

        #region Properties

        /// <summary>
        /// Gets or sets the value when user changes the value.
        /// </summary>
        protected override string Value
        {
            set
            {
                // Values not found in the item list become DefaultValue. For items "a" and "b",
                // setting "c" or null stores DefaultValue. DefaultValue itself is not checked, so
                // if it is not listed, the sync clears the selection.
                string l_val = value;
                VarTextListItem l_item = this.GetCbxItem( l_val );
                if( l_item == null )
                {
                    l_val = DefaultValue;                    
                }
                base.Value = l_val;
                SyncComboBoxSelectedValue();
            }
            get
            {
                return base.Value;
            }
        }

        /// <summary>
        /// Gets the user value. This may differ from the Value in 
        /// case of maps or patterns.
        /// </summary>
        protected override string UIValue
        {
            get
            {
                string l_val = Value;
                if( m_winComboBox != null )
                {
                    // The selected item's UIValue wins only when it is non-empty. For item
                    // ("1","One") the result is "One"; for item ("1","") it stays "1".
                    VarTextListItem l_item = m_winComboBox.SelectedItem as VarTextListItem;
                    if( ( l_item != null ) && ( !String.IsNullOrEmpty( l_item.UIValue ) ) )
                    {
                        l_val = l_item.UIValue;
                    }
                }
                return l_val;
            }
        }

        protected override string TranslatedUIValue
        {
            get
            {
                string l_val = Value;
                if( m_winComboBox != null )
                {
                    VarTextListItem l_item = m_winComboBox.SelectedItem as VarTextListItem;
                    // Emptiness is tested on UIValue, but the translated UI value is what gets
                    // returned.
                    if( ( l_item != null ) && ( !String.IsNullOrEmpty( l_item.UIValue ) ) )
                    {
                        l_val = l_item.TranslatedUIValue;
                    }
                }
                return l_val;
            }
        }

        #endregion // Properties

        #region Instruction API

        /// <summary>
        /// Adds a new item to the combo box
        /// </summary>
        /// <param name="aVal">The value</param>
        /// <param name="aUIVal">The UI value</param>
        public void AddItem( string aVal, string aUIVal )
        {
            // Duplicates are accepted; lookups by value return the first matching item.
            m_cbxItems.Add( new VarTextListItem( aVal, aUIVal ) );
        }

        #endregion // Instruction API

        #region Internal methods

        // Syncs the value from this control with the real control.
        private void SyncComboBoxSelectedValue()
        {
            if( m_winComboBox != null )
            {
                VarTextListItem l_selectedItem = GetCbxItem( Value );
                m_doTextChangedEvent = false;
                // A null item, meaning Value is not listed, clears the selection.
                m_winComboBox.SelectedItem = l_selectedItem;
                m_doTextChangedEvent = true;
            }
        }

        // Gets the Combox item with given aValue
        private VarTextListItem GetCbxItem( string aValue )
        {
            VarTextListItem l_val = null;
            foreach( VarTextListItem l_item in m_cbxItems )
            {
                // Ordinal string equality; the first match ends the search, and null is returned
                // when nothing matches.
                if( l_item.Value == aValue )
                {
                    l_val = l_item;
                    break;
                }

            }
            return l_val;
        }

        #region Parental Layout methods

        /// <summary>
        /// Gets the total minimum width from the Windows' controls.
        /// </summary>
        protected override int GetTotalMinWidth()
        {
            int l_width = MinWidth;
            if( m_winLabel != null )
            {
                // With horizontal alignment the label sits beside the box, so the widths add:
                // MinWidth 100 plus a 60-wide label gives 160. With vertical alignment they stack,
                // giving Math.Max(100, 60) = 100.
                if( IsHorizontalAlignment )
                {
                    l_width += m_winLabel.Width;
                }
                else
                {
                    l_width = Math.Max(l_width, m_winLabel.Width);
                }
            }

            return l_width;
        }

        /// <summary>
        /// Arranges the windows Controls.
        /// </summary>
        protected override void ArrangeCtls( Rectangle aTotalBounds, System.Collections.Generic.List<Rectangle> aFilledAreasList )
        {
            // m_winLabel may be null when no label text was set.
            CoreArrangeCtls( aTotalBounds, aFilledAreasList, m_winLabel, m_winComboBox );
        }

        #endregion // Parental Layout methods

        #endregion // Internal methods

        #region WinControl Event Handling

        void OnSelectedValueChanged_winComboBox( object sender, System.EventArgs e )
        {
            // Skipped while the code itself sets the selection. A user pick assigns the item's
            // Value, which runs the setter. That setter syncs the selection again with the flag
            // off, so no second event is handled. A null selection stores DefaultValue through the
            // setter.
            if( m_doTextChangedEvent )
            {
                VarTextListItem l_item = m_winComboBox.SelectedItem as VarTextListItem;
                if( l_item != null )
                {
                    this.Value = l_item.Value;
                }
                else
                {
                    this.Value = null;
                }
            }
        }

        #endregion // WinControl Event Handling
    }
}
