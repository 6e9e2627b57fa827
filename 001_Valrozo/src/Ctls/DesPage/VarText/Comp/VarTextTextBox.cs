/*
 * Wraps a WinForms TextBox, with an optional Label, as a VarText control that also serves as the
 * active text editor while focused. BuildWinControl creates both controls in the parent's
 * WinContainer. Typing flows into Value through TextChanged, and setting Value pushes text back
 * into the box. m_doTextChangedEvent stops that round trip from echoing. Focus events register and
 * unregister the control with ProjHandler, and L_Dispose unhooks, detaches and disposes both
 * controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.Main;



using Valrozo.CYREZA;

using Valrozo.CYREZA.Ctls.TextEdit;

namespace Valrozo.Ctls.DesPage.VarText.Comp
{
	public class VarTextTextBox : VarTextControl, ICXTextEditor
	{
		private TextBox m_winTextBox;
		private Label m_winLabel;
		
        // Indicates, whether to react on text changed events of the m_winTextBox control
        // (required for program internal modification operations on m_winTextBox text)
        private Boolean m_doTextChangedEvent;



		public VarTextTextBox (String anID, String aBuildByInstrType) : 
			base (anID, aBuildByInstrType)
		{
			L_Init ();
		}
		
		
		#region dispose-methods

		/// <summary>
		/// Base disposal runs first. Then all three TextBox handlers are detached before the box is
		/// disposed. Each control is removed from its parent's Controls collection only if it has
		/// one. Nulling the fields makes SetInnerFocus and the Value setter skip them afterwards.
		/// </summary>
		public override void L_Dispose ()
		{
			base.L_Dispose ();
			
			if (m_winTextBox != null)
			{
				m_winTextBox.LostFocus -= WinTextBox_OnLostFocus;
				m_winTextBox.GotFocus -= WinTextBox_OnGotFocus;
				m_winTextBox.TextChanged -= OnTextChanged_winTextBox;
				
				if (m_winTextBox.Parent != null)
				{
					m_winTextBox.Parent.Controls.Remove(m_winTextBox);
				}
				m_winTextBox.Dispose ();
				m_winTextBox = null;
			}
			if (m_winLabel != null)
			{
				if (m_winLabel.Parent != null)
				{
					m_winLabel.Parent.Controls.Remove (m_winLabel);
				}
				m_winLabel.Dispose ();
				m_winLabel = null;
			}
		}
		#endregion	
		
		#region initialization
		void L_Init ()
		{
			m_doTextChangedEvent = true;
			
			// MinWidth is the TextBox's initial width in BuildWinControl and the base of
			// GetTotalMinWidth.
			MinWidth = 100;
			MaxWidth = STN_MAXWIDTH;
		}
		#endregion
		#region ICXTextEditor-Members
		/// <summary>
		/// Text goes into Value on every change, so this editor never holds pending changes, always
		/// accepts input and always stops editing successfully; cancelling has nothing to undo.
		/// </summary>
		public Boolean HasPendingChanges 
		{
			get { return false; }
		}
		
		public Boolean IsValidInput ()
		{
			return true;
		}
		
        public Boolean StopEditing ()
        {
        	return true;
        }

        public void CancelEditing ()
        {
        }

		#endregion
		#region Public-Methods
		protected override VarTextControl L_CloneDef ()
		{
			VarTextTextBox tbox = new VarTextTextBox (ID, BuildByInstrType);
			CloneControlDef(tbox);
			return tbox;
		}
		
		public override Boolean Enabled 
		{
			get { return m_winTextBox.Enabled; }
			set 
			{
				// The requested state is ANDed with the parent's ChildrenEnabled, so enabling
				// under a disabled parent leaves the box disabled.
				Boolean enbl = value && Parent.ChildrenEnabled;
				if (enbl != m_winTextBox.Enabled)
				{
					m_winTextBox.Enabled = enbl;
				}
			}
		}
		#endregion	
		#region Protected-Methods
		protected override void BuildWinControl ()
		{
			Control parContainer = Parent.WinContainer;
			if (parContainer == null)
			{
				throw new ArgumentException ("No container for textbox");
			}
			
			// With no LabelText, m_winLabel stays null, and GetTotalMinWidth and CoreArrangeCtls
			// receive that null.
			if (!string.IsNullOrEmpty (LabelText))
			{
				m_winLabel = new Label();
				m_winLabel.AutoSize = true;
				m_winLabel.Text = TranslatedLabelText;
				parContainer.Controls.Add (m_winLabel);
			}

			
			m_winTextBox = new TextBox();
			m_winTextBox.Text = Value;
			m_winTextBox.Width = MinWidth;
			m_winTextBox.Enabled = Parent.ChildrenEnabled;
	                
			// Handlers are attached after the initial Text is set, so that assignment never
			// reaches OnTextChanged_winTextBox.
			m_winTextBox.TextChanged += OnTextChanged_winTextBox;
        	m_winTextBox.GotFocus += WinTextBox_OnGotFocus;
        	m_winTextBox.LostFocus += WinTextBox_OnLostFocus;
			
			
			parContainer.Controls.Add (m_winTextBox);
			base.BuildWinControl ();
			
		}
		
		protected override Boolean SetInnerFocus ()
		{
			if (m_winTextBox != null && m_winTextBox.Enabled)
			{
				return m_winTextBox.Focus ();
			}
			else 
				return base.SetInnerFocus ();
		}
		
		protected override String Value 
		{
			get { return base.Value; }
			set 
			{
				base.Value = value;
				if (m_winTextBox != null)
				{
					// The flag is cleared around the assignment so the resulting TextChanged does
					// not write Value back a second time.
					m_doTextChangedEvent = false;
					m_winTextBox.Text = base.Value;
					m_doTextChangedEvent = true;
				}
			}
		}
		
		/// <summary>
		/// With MinWidth 100 and a 60-wide label, horizontal layout gives 160 and vertical gives
		/// 100; a 140-wide label in vertical layout gives 140.
		/// </summary>
		protected override Int32 GetTotalMinWidth ()
		{
			Int32 width = MinWidth;
			if (m_winLabel != null)
			{
				if (IsHorizontalAlignment)
				{
					width += m_winLabel.Width;
				}
				else 
				{
					width = Math.Max (width, m_winLabel.Width);
				}
			}
			return width;
		}
		
		protected override void ArrangeCtls (Rectangle aTotalBounds, List<Rectangle> aFilledAreasList)
		{
			CoreArrangeCtls (aTotalBounds, aFilledAreasList, m_winLabel, m_winTextBox);
		}
		#endregion
		#region Protected-Events
		/**
		 * Text changed
		 */
		void OnTextChanged_winTextBox (Object sender, EventArgs e)
		{
			if (m_doTextChangedEvent)
			{
				Value = m_winTextBox.Text;
			}
		}

		void WinTextBox_OnGotFocus (Object sender, EventArgs e)
		{
			ProjHandler.Inst.SetActiveTextEditor (this);
		}
		
		void WinTextBox_OnLostFocus (Object sender, EventArgs e)
		{
			ProjHandler.Inst.ResetActiveTextEditor (this);
		}
		#endregion
	}
}
