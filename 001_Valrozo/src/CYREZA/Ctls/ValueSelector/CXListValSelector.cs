using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Valrozo.CYREZA.Ctls.ValueSelector
{
	/// <summary>
	/// A value selector offering a list of string values.
	/// </summary>
	public class CXListValSelector : CXGenValSelector
	{
		/// <summary>
		/// Handlers of the ValueChangedEvent.
		/// </summary>
        private EventHandler m_valueChangedHandler;

        /// <summary>
        /// the value list.
        /// </summary>
        private String[] m_valList;

		/// <summary>
		/// the current value index.
		/// </summary>
		private int m_currValIndex;

		/// <summary>
		/// ValueChangedEvent event.
		/// </summary>
		public event EventHandler ValueChangedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_valueChangedHandler += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_valueChangedHandler -= value;
			}
		}

        /// <summary>
        /// Std c'tor.
        /// </summary>
        public CXListValSelector()
        {
            //init fields, ui, etc
            L_Init();
        }

        /// <summary>
        /// Performs clean up.
        /// </summary>
        public override void L_Dispose()
        {
            if (!this.L_Disposed)
            {
                if (this.ContextMenuStrip != null)
                {
                    // Items must be unhooked and disposed before the menu reference is dropped, or
                    // their Click handlers keep this control reachable.
                    this.DisposeItems();
                    this.ContextMenuStrip.Opening -= this.OnOpening_CtxMnu;
                    this.ContextMenuStrip.Closed -= this.OnClosed_CtxMnu;
                    this.ContextMenuStrip = null;
                }

                // Called last, since it marks this instance disposed and the checks above rely on
                // the flag still being false.
                base.L_Dispose(); //marks this as disposed

            }

        }

        /// <summary>
        /// Disposes all items of the ContextMenuStrip.
        /// </summary>
        private void DisposeItems()
        {
                        
            // Iterates backwards so RemoveAt does not shift the indices still to be visited.
            for (int currIndex = this.ContextMenuStrip.Items.Count - 1; currIndex >= 0; currIndex--)
            {
                ToolStripItem item = this.ContextMenuStrip.Items[currIndex];

                item.Click -= this.OnClick_mnuItem;
                this.ContextMenuStrip.Items.RemoveAt(currIndex);
                item.Dispose();

            }

        }

        /// <summary>
		/// Inits the class.
		/// </summary>
		private void L_Init()
		{
			// Starts with an empty array, not null, so Length checks elsewhere never need a null
			// test.
			m_valList = new string[]{};
			// -1 means no value selected; Text is left as is until a valid index is set.
			m_currValIndex = -1;

            //init context menu
            this.ContextMenuStrip = new ContextMenuStrip();
            this.ContextMenuStrip.Opening += this.OnOpening_CtxMnu;
            this.ContextMenuStrip.Closed += this.OnClosed_CtxMnu;
            // The font must be set after the menu is created, as it is applied to that menu.
            this.SetMenuFont();

		}

        /// <summary>
        /// Reinitializes the ContextMenuStrip with the current values from m_valList.
        /// </summary>
		private void InitCtxMnu()
		{
            this.DisposeItems();

            int valIndex = -1;
            foreach (String currStr in m_valList)
            {
                valIndex++;
                // Null and empty strings get no menu item; each item keeps its value index in
                // Tag, since menu positions and value indices may differ.
                if ((currStr != null) && (currStr.Length > 0))
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(currStr);
                    item.Tag = valIndex;
                    item.Click += this.OnClick_mnuItem;
                    this.ContextMenuStrip.Items.Add(item);
                }
            }

            
        }

		/// <summary>
		/// The list of values to select among.
		/// </summary>
		public String[] Values
		{
			get
			{
				return m_valList;
			}
			set
			{
                // A null assignment is ignored and keeps the previous list.
                if (value != null)
                {
                    // Resets the selection without raising ValueChangedEvent, and Text keeps the
                    // previously shown value.
                    m_currValIndex = -1;
                    m_valList = value;
                    this.CalcPrefSize();
                    this.InitCtxMnu();
                    this.SyncNaviButtons();
                }
                
			}
		}

		/// <summary>
		/// The current selected value index inside the given
		/// value list.
		/// If no value is selected -1 will be returned.
		/// </summary>
		public int ValueIndex
		{
			get
			{
				return m_currValIndex;
			}
			set
			{
				// Out-of-range values and re-setting the current index are ignored silently; no
				// event is raised then.
				if (value >= 0 && value < m_valList.Length && this.m_currValIndex != value)
				{
                    this.m_currValIndex = value;
                    // Text is updated before the event so handlers already see the new value.
                    this.Text = this.m_valList[m_currValIndex];
                    this.SyncNaviButtons();
                    this.OnValueChanged(EventArgs.Empty);
				}
			}
        }

        /// <summary>
        /// Gets the prefered text size.
        /// </summary>
        protected override System.Drawing.Size PrefTextSize
        {
            get
            {
                return this.GetMaxValueSize();
            }
            
        }

        /// <summary>
        /// Implements the methods which selects the previous value.
        /// </summary>
        protected override void SelectPreviousValue()
        {
            int selIndex = this.m_currValIndex;
            // At index 0 there is nothing earlier; with no selection (-1) this jumps to the last
            // value, e.g. 5 values give index 4.
            if (selIndex != 0)
            {
                if (selIndex == -1) selIndex = this.m_valList.Length;
                selIndex--;
                this.ValueIndex = selIndex;
            }
        }

        /// <summary>
        /// Implements the methods which selects the next value.
        /// </summary>
        protected override void SelectNextValue()
        {
            int selIndex = m_currValIndex;
            // From no selection (-1) this moves to index 0; at the last index it stops without
            // wrapping.
            if (selIndex < this.m_valList.Length - 1)
            {
                selIndex++;
                this.ValueIndex = selIndex;
            }
        }

        /// <summary>
        /// Implements the methods which selects the previous step.
        /// </summary>
        protected override void SelectPreviousStep()
        {
            //nothing to do here
        }

        /// <summary>
        /// Implements the methods which selects the next step.
        /// </summary>
        protected override void SelectNextStep()
        {
            //nothing to do here
        }

        /// <summary>
        /// Gets size of the longest value string.
        /// </summary>
        /// <returns>The size of the longest value string.</returns>
        private Size GetMaxValueSize()
        {
            // Starts from 2 by 2 so an empty list still yields a small non-zero size.
            SizeF result = new SizeF(2f, 2f);

            if (this.m_valList != null && this.m_valList.Length > 0)
            {
                using (Graphics grfx = this.CreateGraphics())
                {
                    using (StringFormat strFormat = new StringFormat())
                    {

                        //size of longest value string
                        foreach (string valStr in this.m_valList)
                        {
                            // Measures with a 1000 px layout width, so longer strings wrap and
                            // report a greater height.
                            SizeF valStrSize = grfx.MeasureString(valStr, this.Font,
                                                                1000, strFormat);
                            result.Width = Math.Max(result.Width, valStrSize.Width);
                            result.Height = Math.Max(result.Height, valStrSize.Height);
                        }
                    }
                }

                //add 2px for each border
                result.Width = result.Width + 2;
                // Border allowance applies only when there are values; e.g. a 40.3 by 13.1 string
                // becomes 42.3 by 15.1 and rounds up to 43 by 16.
                result.Height = result.Height + 2;
            }

            int resWidth = (int)Math.Ceiling(result.Width);
            int resHeight = (int)Math.Ceiling(result.Height);

            return new Size(resWidth, resHeight);
        }

        /// <summary>
        /// Synchronizes state of the navigation buttons with the current value.
        /// </summary>
        private void SyncNaviButtons()
        {
            if (this.m_valList.Length == 0)
            {
                this.LeftBtnEnabled = false;
                this.RightBtnEnabled = false;
            }
            else
            {
                // With no selection both directions are available, matching SelectPreviousValue
                // jumping to the end and SelectNextValue to the start.
                if (this.m_currValIndex == -1)
                {
                    this.LeftBtnEnabled = true;
                    this.RightBtnEnabled = true;
                }
                else
                {
                    this.LeftBtnEnabled = !(this.m_currValIndex == 0);
                    this.RightBtnEnabled = !(this.m_currValIndex == this.m_valList.Length - 1);
                }
            }

            this.Invalidate();
        }

        /// <summary>
        /// Handles the ContextMenu opening.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOpening_CtxMnu(object sender, CancelEventArgs e)
        {
            // Hooked while the menu is open and released in OnClosed_CtxMnu; the two calls must
            // stay paired.
            this.RegisterForFormStateChange(true);

            //use checkbox to indicate which is the active menu item
            for (int currIndex = 0; currIndex < this.ContextMenuStrip.Items.Count; currIndex++)
            {
                ToolStripMenuItem menuItem = (this.ContextMenuStrip.Items[currIndex]
                                    as ToolStripMenuItem);
                if (menuItem != null)
                {
                    // Compares the value index stored in Tag with the current value index.
                    menuItem.Checked = (int)menuItem.Tag == this.m_currValIndex;
                }
            }

        }

        /// <summary>
        /// Handles the ContextMenu closing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClosed_CtxMnu(object sender, ToolStripDropDownClosedEventArgs e)
        {
            this.RegisterForFormStateChange(false);
        }

        /// <summary>
        /// The context menu long data items handler.
        /// </summary>
        /// <param name="sender">ContextMenu.</param>
        /// <param name="e">agrs.</param>
        private void OnClick_mnuItem(object sender, EventArgs e)
        {
            ToolStripMenuItem mi = (sender as ToolStripMenuItem);
            if (mi != null)
            {
                // Tag holds the value index of the item.
                int itemIndex = (int)mi.Tag;
                this.ValueIndex = itemIndex;
            }

        }

		/// <summary>
		/// The OnValueChanged Event hanler.
		/// </summary>
		/// <param name="e">EventArgs.Empty</param>
		private void OnValueChanged(EventArgs e)
		{
			if (m_valueChangedHandler != null) m_valueChangedHandler(this, e);
		}


	}
}
