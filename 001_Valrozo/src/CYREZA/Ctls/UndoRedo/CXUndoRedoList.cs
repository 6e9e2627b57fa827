using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Undo;
using System.Runtime.CompilerServices;

namespace Valrozo.CYREZA.Ctls.UndoRedo
{
	/// <summary>
	/// The UndoRedo List.
	/// </summary>
	public class CXUndoRedoList : System.Windows.Forms.Control
	{
		/// <summary>
		/// Internal constant.
		/// The internal MAX value, limiting the amount
		/// of Change Description List items visible at
		/// a moment.
		/// </summary>
		private const int CYREZA_MAX_LISTITEMCOUNT = 14;

		/// <summary>
		/// Internal static.
		/// The prefered width reqired for the action label.
		/// </summary>
		private static int sm_prefActionLabelWidth;

		/// <summary>
		/// m_lbxActions Control.
		/// </summary>
		private System.Windows.Forms.ListBox m_lbxActions;

		/// <summary>
		/// m_lblAction Control.
		/// </summary>
		private System.Windows.Forms.Label m_lblAction;

		/// <summary>
		/// the action label format string for a single
		/// selected action and the total action count.
		/// </summary>
		private string m_singleActionLabelFormat;

		/// <summary>
		/// the action label format string for multiple
		/// selected actions and the total action count.
		/// </summary>
		private string m_multiActionLabelFormat;

		/// <summary>
		/// Holds the max item size occurring in the aActionItemList.
		/// </summary>
		private System.Drawing.Size m_maxItemSize;

		/// <summary>
		/// The total amount of action item count.
		/// </summary>
		private int m_totalItemCount;

		/// <summary>
		/// The index of the maximum selected ListBox item.
		/// All indices up (including this) index will have a selected
		/// background.
		/// </summary>
		private int m_maxSelectedItemIndex;

		/// <summary>
		/// Handlers of the ActionSelectedEvent.
		/// </summary>
		private EventHandler m_actionSelectedHandler;

		/// <summary>
		/// ActionSelectedEvent event.
		/// </summary>
		public event EventHandler ActionSelectedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_actionSelectedHandler += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_actionSelectedHandler -= value;
			}
		}


		/// <summary> 
		/// The disposed flag.
		/// </summary>
		private bool m_disposed = false;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Standard C'tor.
		/// </summary>
		public CXUndoRedoList()
		{
			InitializeComponent();
			// Double buffering with user paint and all painting in WM_PAINT avoids flicker when
			// the highlight range changes on mouse move.
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			// Not selectable, so clicking the dropdown does not take focus away from the owner.
			this.SetStyle(ControlStyles.Selectable, false);
			L_Init();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// Does not call L_Dispose; the theme subscriptions stay until L_Dispose is called, and
			// the theme singleton keeps this control alive until then.
			base.Dispose( disposing );
		}

		/// <summary>
		/// internal property exposing the disposed flag
		/// </summary>
		protected bool L_Disposed { get { return m_disposed; } }

		/// <summary>
		/// Performs cleaning up.
		/// </summary>
		public virtual void L_Dispose()
		{
			// Guarded by the flag so repeated calls do not unsubscribe twice.
			if (!L_Disposed)
			{
				//unregister handlers
				CXUITheme.SInst.ColorsChangedEvent -= this.OnColorsChangedEvent_Theme;
				CXUITheme.SInst.StandardAppFontChanged -= this.OnStandardAppFontChanged_Theme;
				this.m_lbxActions.MeasureItem -= this.OnMeasureItem_lbxActions;
				this.m_lbxActions.DrawItem -= this.OnDrawItem_lbxActions;
				this.m_lbxActions.Click -= this.OnClick_lbxActions;
				this.m_lbxActions.MouseMove -= this.OnMouseMove_lbxActions;

				//mark this instance as disposed
				m_disposed = true;
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		#region Internal helpers

		/// <summary>
		/// This method initializes the internal fields and attributes.
		/// </summary>
		private void L_Init()
		{
			//set default values
			this.m_maxItemSize = System.Drawing.Size.Empty;
			// The label formats are still null here; setting TotalItemCount or calling
			// SetActionList before both formats are assigned makes string.Format throw.
			this.m_totalItemCount = 0;
			this.m_maxSelectedItemIndex = -1;

			//create ui elements
			this.m_lbxActions = new System.Windows.Forms.ListBox();
			this.m_lblAction = new System.Windows.Forms.Label();

			//apply standard fonts
			this.Font = Theme.CXUITheme.Fonts.AppMenuFont;

			//init ui controls
			this.SuspendLayout();

			//init description label
			this.m_lblAction.Dock = DockStyle.Bottom;
			this.m_lblAction.TextAlign = ContentAlignment.MiddleCenter;
			this.m_lblAction.Text = " ";
			this.m_lblAction.BorderStyle = BorderStyle.None;
			this.m_lblAction.Margin = new Padding(0);
			this.m_lblAction.Padding = new Padding(0);

			//init action list
			this.m_lbxActions.Margin = new Padding(0);
			this.m_lbxActions.Dock = DockStyle.Fill;
			this.m_lbxActions.BorderStyle = BorderStyle.None;
			// IntegralHeight off lets the list take any height, as AdjustControls sets it in
			// whole-item multiples itself.
			this.m_lbxActions.IntegralHeight = false;
			this.m_lbxActions.MinimumSize = new Size(5, 5);
			// The box keeps no selection of its own; the highlighted range is tracked in
			// m_maxSelectedItemIndex and painted in OnDrawItem_lbxActions.
			this.m_lbxActions.SelectionMode = SelectionMode.None;
			this.m_lbxActions.MouseMove += this.OnMouseMove_lbxActions;
			this.m_lbxActions.Click += this.OnClick_lbxActions;
			// Variable owner draw makes MeasureItem run per item, so long descriptions get their
			// own height.
			this.m_lbxActions.DrawMode = DrawMode.OwnerDrawVariable;
			this.m_lbxActions.MeasureItem += this.OnMeasureItem_lbxActions;
			this.m_lbxActions.DrawItem += this.OnDrawItem_lbxActions;

			//add controls to this list
			this.Controls.AddRange(new Control[]{this.m_lbxActions, this.m_lblAction});

			//set colors
			this.SetUIColors();

			this.Margin = new Padding(0);
			this.Padding = new Padding(0);
			this.BackColor = Color.Green;

			this.ResumeLayout(false);
			this.PerformLayout();

			// Sizes the control once from the empty list so it has a usable size before
			// SetActionList is called.
			this.AdjustControls();

            //register for theme changes
            CXUITheme.SInst.StandardAppFontChanged += this.OnStandardAppFontChanged_Theme;
            CXUITheme.SInst.ColorsChangedEvent += this.OnColorsChangedEvent_Theme;
		}

		/// <summary>
		/// Apply colors to ui.
		/// </summary>
		private void SetUIColors()
		{
			if (this.m_lblAction != null)
			{
				this.m_lblAction.BackColor = Theme.CXUITheme.Colors.Control.Value;
				this.m_lblAction.ForeColor = Theme.CXUITheme.Colors.ControlText.Value;
			}
		}

		/// <summary>
		/// Calcs and sets the internal sm_prefActionLabelWidth.
		/// </summary>
		/// <param name="aFormatString">the format string.</param>
		private void InitActionLabelWidth(string aFormatString)
		{
			//find the longest label text printed with 4digit total items and 4digit
			//selected items.
			string prepString = string.Format(aFormatString, 9999, 9999);

			// The label is only used as a measuring tool here; its visible text is put back
			// afterwards.
			string oldTxt = this.m_lblAction.Text;

			this.m_lblAction.Text = prepString;

			// Adds 5 px of slack to the measured width.
			int newPrefWdth = this.m_lblAction.PreferredWidth + 5;

			// The width is static and only grows, so it is shared across all instances and the
			// widest format ever measured wins.
			if (newPrefWdth > sm_prefActionLabelWidth)
				sm_prefActionLabelWidth = newPrefWdth;

			this.m_lblAction.Text = oldTxt;
		}

		#endregion

		#region Public props

		/// <summary>
		/// Gets / Sets the action label format string for a single
		/// selected action and the total action count.
		/// The format string can contain 2 formatted values, the first is
		/// the amount of selected actions and the second is the total amount
		/// of actions.
		/// </summary>
		public string SingleActionLabelFormat
		{
			get{return this.m_singleActionLabelFormat;}
			set
			{
				if (this.m_singleActionLabelFormat != value)
				{
					this.m_singleActionLabelFormat = value;
					this.InitActionLabelWidth(this.m_singleActionLabelFormat);
				}
			}
		}

		/// <summary>
		/// Gets / Sets the action label format string for
		/// multiple selected actions and the total action count.
		/// The format string can contain 2 formatted values, the first is
		/// the amount of selected actions and the second is the total amount
		/// of actions.
		/// </summary>
		public string MultiActionLabelFormat
		{
			get{return this.m_multiActionLabelFormat;}
			set
			{
				if (this.m_multiActionLabelFormat != value)
				{
					this.m_multiActionLabelFormat = value;
					this.InitActionLabelWidth(this.m_multiActionLabelFormat);
				}
			}
		}

		/// <summary>
		/// Gets / Sets the total available item count information
		/// used in the Description Label.
		/// </summary>
		public int TotalItemCount
		{
			get{return this.m_totalItemCount;}
			set
			{
				if (this.m_totalItemCount != value)
				{
					this.m_totalItemCount = value;
					RefreshLabel();
				}
			}
		}

		/// <summary>
		/// Gets the amount of selected undo/redo actions.
		/// </summary>
		public int SelectedActionCount
		{
			// Items 0 through the max index are selected, so -1 gives a count of 0.
			get{return this.m_maxSelectedItemIndex + 1;}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Sets a new list of actions.
		/// </summary>
		/// <param name="anActionList">the new action list.</param>
		/// <param name="aGrfx">
		/// a Graphics object to be used for item size calculation.
		/// </param>
		public void SetActionList(List<CXMementoDescription> anActionList,
								Graphics aGrfx)
		{
			this.m_maxSelectedItemIndex = -1;
			// Set directly rather than through TotalItemCount, so the caller must set
			// TotalItemCount again afterwards.
			this.m_totalItemCount = 0;

			//reset list contents
			m_lbxActions.Items.Clear();
			// A null list throws here, after the old items were already cleared.
			m_lbxActions.Items.AddRange(anActionList.ToArray());

			//recalc dimensions
			this.m_maxItemSize = this.GetMaxItemSize(aGrfx);

			//adjust controls
			AdjustControls();

			//reset label
			RefreshLabel();
		}

		#endregion

		#region Internal helpers

		/// <summary>
		/// Repositions the ListBox and the DescriptionLabel.
		/// </summary>
		private void AdjustControls()
		{
			this.SuspendLayout();

			//adjust to the current font.
			this.m_lblAction.Height = this.m_lblAction.PreferredHeight + 10;

			// 5 matches the list box minimum height.
			int prefLbxHeight = 5;

			if (this.m_maxItemSize.IsEmpty)
			{
				//calc dimensions on demand
				this.m_lbxActions.MaximumSize = new Size(800, this.m_lbxActions.ItemHeight * CYREZA_MAX_LISTITEMCOUNT);

				if (m_lbxActions.Items.Count > 0)
					this.m_lbxActions.MaximumSize = new Size(800,
															this.m_lbxActions.GetItemHeight(0) * CYREZA_MAX_LISTITEMCOUNT);

				// Height is the label plus the list, whichever of its preferred or maximum height
				// is smaller.
				this.Height = this.m_lblAction.Height + Math.Min(this.m_lbxActions.MaximumSize.Height,
																this.m_lbxActions.PreferredHeight);

				this.Width = Math.Max(sm_prefActionLabelWidth, 
									this.m_lbxActions.PreferredSize.Width);
			}
			else
			{
				//max item size values are available so we can use them
				this.m_lbxActions.MaximumSize = new Size(this.m_maxItemSize.Width,
														(this.m_maxItemSize.Height * CYREZA_MAX_LISTITEMCOUNT));

				prefLbxHeight = 
					Math.Min(this.m_lbxActions.MaximumSize.Height, this.m_lbxActions.PreferredHeight);

				// Up to 14 items use the exact total, e.g. 3 items of 17 px give 51 px; more than
				// that stay capped by the maximum size.
				if (this.m_lbxActions.Items.Count <= CYREZA_MAX_LISTITEMCOUNT)
				{
					prefLbxHeight = this.m_lbxActions.Items.Count * this.m_maxItemSize.Height;
				}

				this.Height = this.m_lblAction.Height + prefLbxHeight;

				// Width is never below the widest label text, so the count label is never clipped.
				this.Width = Math.Max(sm_prefActionLabelWidth, m_maxItemSize.Width);
			}




			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Updates the label's text containing the total amount of actions
		/// and the amount of actions to be applied when performing undo/redo.
		/// </summary>
		private void RefreshLabel()
		{
			//reset label
			int selItems = this.m_maxSelectedItemIndex + 1;

			// Chooses the singular format only for exactly one action in total; zero uses the
			// plural format.
			if (this.m_totalItemCount == 1)
				m_lblAction.Text = string.Format(this.m_singleActionLabelFormat,
												selItems, m_totalItemCount);
			else
				m_lblAction.Text = string.Format(this.m_multiActionLabelFormat,
												selItems, m_totalItemCount);
		}

		/// <summary>
		/// Sets a new m_maxSelectedItemIndex.
		/// </summary>
		/// <param name="aMaxIndex">the new index.</param>
		private void SetMaxIndex(int aMaxIndex)
		{
			if (this.m_maxSelectedItemIndex != aMaxIndex)
			{
				//calc invalidate rectangle
				//calc max rect
				Rectangle oldMaxRect = new Rectangle(0,0,0,0);
				Rectangle newMaxRect = new Rectangle(0,0,0,0);
				
				// -1 means no old or new range, and the matching rectangle then stays empty at y =
				// 0.
				if (this.m_maxSelectedItemIndex >= 0)
					oldMaxRect = m_lbxActions.GetItemRectangle(this.m_maxSelectedItemIndex);
				
				if (aMaxIndex >= 0)
					newMaxRect = m_lbxActions.GetItemRectangle(aMaxIndex);

				Rectangle invalidRect = Rectangle.Empty;

				// Calc the invalid rect coords and dims
				int invRectTop = 0;
				int invRectHeight = 0;

				// Growing the range repaints from the old last item to the new one; shrinking
				// repaints from the new last item to the old one.
				if (this.m_maxSelectedItemIndex < aMaxIndex)
				{
					// With no earlier selection the top is 0, so the repaint runs from the list
					// top to the new item.
					invRectTop = Math.Max(0, oldMaxRect.Y);
					invRectHeight = newMaxRect.Bottom - invRectTop;
				}
				else
				{
					invRectTop = Math.Max(0, newMaxRect.Y);
					invRectHeight = oldMaxRect.Bottom - invRectTop;
				}

				int invRectWidth = Math.Max(oldMaxRect.Width, newMaxRect.Width);

				// Build rect				
				invalidRect = new Rectangle(0, invRectTop, invRectWidth, invRectHeight);


				//store new vaslue
				this.m_maxSelectedItemIndex = aMaxIndex;

				// Repaints only the band whose highlight changed, since every item up to the max
				// index is highlighted.
				this.m_lbxActions.Invalidate(invalidRect);
			}
		}

		/// <summary>
		/// Internal helper method.
		/// Calcs the max item size in m_actions list.
		/// </summary>
		/// <param name="aGrfx">a Graphics object to be used for item size calculation.</param>
		/// <returns>The max item size or Size.Empty.</returns>
		private Size GetMaxItemSize(Graphics aGrfx)
		{
			//init result
			int maxWidth = 0;
			int maxHeight = 0;

			// Iterate thru items			
			for (int itemIndex = 0; itemIndex < m_lbxActions.Items.Count; itemIndex++)
			{
				Size itemSize = GetItemSize(itemIndex, aGrfx);

				//update running max vars
				maxWidth = Math.Max(maxWidth, itemSize.Width);
				maxHeight = Math.Max(maxHeight, itemSize.Height);
			}

			return new Size(maxWidth, maxHeight);
		}

		/// <summary>
		/// Calcs the size required to draw a m_actions item at the given index.
		/// </summary>
		/// <param name="anIndex">the m_actions item index.</param>
		/// <param name="aGrfx">the Graphics object.</param>
		/// <returns>The Size.</returns>
		private Size GetItemSize(int anIndex, Graphics aGrfx)
		{
			//get item
			string item = m_lbxActions.Items[anIndex].ToString();

			//calc size
			SizeF itemSizeF = aGrfx.MeasureString(item, m_lbxActions.Font);
			// Leaves room for a vertical scroll bar plus 5 px so text is not hidden once the list
			// scrolls.
			int nWidth = (int) Math.Ceiling(itemSizeF.Width) +
							SystemInformation.VerticalScrollBarWidth + 5;
		
			// Items are at least as wide as the label, so the dropdown never gets narrower than
			// its count text.
			if (nWidth < sm_prefActionLabelWidth) nWidth = sm_prefActionLabelWidth;

			return new Size(nWidth, (int) Math.Ceiling(itemSizeF.Height));
		}

		/// <summary>
		/// Overriden in order to update the item size info.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);
			// Item heights depend on the font, so the layout is recalculated; m_maxItemSize keeps
			// its old value until SetActionList runs again.
			AdjustControls();
		}

		private void OnMouseMove_lbxActions(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A pointer outside every item clears the range to none.
			int newMaxIndex = -1;

			for (int itemIndex = 0; itemIndex < m_lbxActions.Items.Count; itemIndex++)
			{
				// Checks each item in turn; the first whose rectangle contains the pointer becomes
				// the end of the range.
				if (m_lbxActions.GetItemRectangle(itemIndex).Contains(e.Location))
				{
					newMaxIndex = itemIndex;
					break;
				}
			}

			SetMaxIndex(newMaxIndex);

			RefreshLabel();
		}

		private void OnClick_lbxActions(object sender, EventArgs e)
		{
			// The click itself carries no index; handlers read SelectedActionCount, which the last
			// mouse move set.
			FireActionSelected();
		}

		private void OnMeasureItem_lbxActions(object sender, MeasureItemEventArgs e)
		{
			Size itemSize = GetItemSize(e.Index, e.Graphics);
			e.ItemWidth = itemSize.Width;
			e.ItemHeight = itemSize.Height;
		}

		private void OnDrawItem_lbxActions(object sender, DrawItemEventArgs e)
		{
			//get objects repeatedly used
			Graphics grfx = e.Graphics;
			Rectangle rect = e.Bounds;
			string itemString = m_lbxActions.Items[e.Index].ToString();

			//text and back color
			Color backColor = Color.Empty;
			Color foreColor = Color.Empty;

			//is current item in the changeable range?
			bool selectedFlag = (e.Index <= m_maxSelectedItemIndex);

			if (selectedFlag)
			{
				backColor = Theme.CXUITheme.Colors.WinMinControlMinHighlight;
				foreColor = Theme.CXUITheme.Colors.WindowText.Value;
			}
			else
			{
				backColor = Theme.CXUITheme.Colors.Window.Value;
				foreColor = Theme.CXUITheme.Colors.WindowText.Value;
			}

			//draw back			
			using (SolidBrush backBrush = new SolidBrush(backColor))
			{
				grfx.FillRectangle(backBrush, rect);
			}

			//draw text
			using (SolidBrush foreBrush = new SolidBrush(foreColor))
			{
				grfx.DrawString(itemString, this.m_lbxActions.Font, foreBrush, rect.X, rect.Y);
			}


		}

		private void OnStandardAppFontChanged_Theme(object sender, EventArgs e)
		{
			// Only assigns on a real change, since each assignment triggers OnFontChanged and a
			// relayout.
			if (this.Font != CXUITheme.Fonts.AppMenuFont)
			{
				this.Font = CXUITheme.Fonts.AppMenuFont;
			}
		}

		private void OnColorsChangedEvent_Theme(object sender, EventArgs e)
		{
			this.SetUIColors();
		}

		/// <summary>
		/// Fires the ActionSelectedEvent.
		/// m_maxSelectedItemIndex indicates the selected item.
		/// </summary>
		private void FireActionSelected()
		{
			this.OnActionSelectedEvent(EventArgs.Empty);
		}

		/// <summary>
		/// The ActionSelectedEvent internal event handler.
		/// </summary>
		/// <param name="e">not used.</param>
		private void OnActionSelectedEvent(System.EventArgs e)
		{
			if (m_actionSelectedHandler != null) m_actionSelectedHandler(this, e);
		}

		#endregion

	}
}
