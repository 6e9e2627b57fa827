/*
 * Tile window that shows the title and short description of the help manager's current topic, with
 * a link label at the bottom that opens the full help for that topic. L_Init builds the three
 * labels, lays them out and subscribes to the help manager's topic-change event and the project
 * handler's schema-change event. A topic change redraws the labels, and a schema change blanks
 * them. The topic label sits at the top and the link at the bottom, and the description gets the
 * height between them. Its regular and italic fonts are derived lazily from the window font and
 * dropped whenever that font changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime;
using System.Windows.Forms;
using System.Windows.Forms.Design;


using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Ctls.Label;
using Valrozo.CYREZA.Ctls.TWin;
using Valrozo.CYREZA.Theme;



namespace Valrozo.Ctls.TWin
{
	[ CXHelp ("htTWinHelp") ]
    public class Help : CXGenTileWin
	{
		CXLabelWithHint m_LblTopic;
		
		Label m_lblShortDesc;
		Label m_lblMoreHelp;
		/// <summary>
		/// Cached variants of the window font, built on first use by RegularFont and ItalicFont and
		/// cleared in OnFontChanged.
		/// </summary>
		Font  m_regularFont, m_italicFont;
		
		private System.ComponentModel.IContainer components = null;
		
		public Help()
		{
			InitializeComponent();
			
			L_Init();
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		
		private void L_Init()
		{
			Name		 = "twHelp";
			Text 	     = CXResMan.RM.GetString ( "tWinHelpTitle" );
			ImageName    = "imIcoHelp#it#";
			ShortcutKeys = Keys.H | Keys.Shift | Keys.Control;
			
			m_LblTopic = new CXLabelWithHint();
			m_LblTopic.Name = "lblTopic";
			m_LblTopic.Font = CXFonts.GetFont ( Font, FontStyle.Bold );
			m_LblTopic.L_Text = "";
			
			m_lblShortDesc = new Label();
			m_lblShortDesc.Name = "lblShortDesc";
			m_lblShortDesc.Text = "";
			
			m_lblMoreHelp = new Label();
			m_lblMoreHelp.Name = "lblMoreHelp";
			m_lblMoreHelp.Text = CXResMan.RTM.GetString ( "tWinHelpMore" );
			m_lblMoreHelp.Cursor = Cursors.Hand;
			m_lblMoreHelp.TextAlign = ContentAlignment.MiddleLeft;
			
			m_lblMoreHelp.Click      += lblMoreHelp_Click;
			m_lblMoreHelp.MouseEnter += lblMoreHelp_MouseEnter;
			m_lblMoreHelp.MouseLeave += lblMoreHelp_MouseLeave;
			
			// adjustCtls sizes all three labels, so it must run after all of them have been
			// created above.
			adjustCtls();
			
			Controls.AddRange(new Control[]{
			                  	 	m_lblShortDesc,m_lblMoreHelp,m_LblTopic
			                  	});
			
			SetUIColors();
			
			// From here on every topic change reaches DisplayHelpTopic through helpTopicChanged,
			// and every schema change clears the display through OnSchemaChanged_prjHndl.
			CXWinApplication.CurrentApplication.HelpManager.HelpTopicChangedEvent += helpTopicChanged;
			
			Valrozo.Main.ProjHandler.Inst.SchemaChangedEvent += OnSchemaChanged_prjHndl;
		}
		
		#region Preferences for LWinHandler
		/// <summary>
		/// Returned to the window handler by the two overrides below: the multi-tile window this
		/// tile prefers and whether it starts visible.
		/// </summary>
		private static string PREFERRED_MULTITILEWIN_NAME = "L_NF";
		private static bool	  PREFERRED_VISIBLE_STATE     = true;
		
		public override string preferredMultiTileWinName()
		{
			return PREFERRED_MULTITILEWIN_NAME;
		}
		public override bool preferredVisibleState()
		{
			return PREFERRED_VISIBLE_STATE;
		}
		#endregion
		
		private void SetUIColors()
		{
			BackColor		= CXUITheme.Colors.SuppWindow.Value;
			ForeColor		= CXUITheme.Colors.SuppWindowText.Value;
			// The null check covers a call made while the link label does not exist yet.
			if(m_lblMoreHelp!=null)
			{
				m_lblMoreHelp.ForeColor		= CXUITheme.Colors.LinkText.Value;
			}
		}
		
		/// <summary>
		/// Displays the help manager's current topic on demand, so callers can resync after the
		/// window becomes visible, because DisplayHelpTopic does nothing while the window is
		/// hidden.
		/// </summary>
		internal void RefreshHelpTopicDisplay()
		{
			ICXHelpTopic lTMPTop = CXWinApplication.CurrentApplication.HelpManager.Topic;
			
			DisplayHelpTopic(lTMPTop);
		}
		
		#region High access properties
		Font RegularFont
		{
			get
			{
				if(m_regularFont==null)
				{
					m_regularFont = CXFonts.GetFont(Font, FontStyle.Regular);
				}
				
				return m_regularFont;
			}
		}
		Font ItalicFont
		{
			get
			{
				if(m_italicFont==null)
				{
					m_italicFont = CXFonts.GetFont(Font, FontStyle.Italic);
				}
				
				return m_italicFont;
			}
		}
		#endregion

		#region Layout
		protected override void adjustCtls()
		{
			this.SuspendLayout();
			
			m_LblTopic.Size           = new Size(ClientRectangle.Width,m_LblTopic.L_PreferredSize.Height);

			// The link gets its preferred height plus 6 pixels and is pinned to the bottom edge;
			// for example, a client height of 200 and a preferred height of 17 give a 23-pixel
			// link at Top 177.
			m_lblMoreHelp.Size     	  = new Size(ClientRectangle.Width,m_lblMoreHelp.PreferredHeight+6);
			m_lblMoreHelp.Top 		  = ClientRectangle.Height - m_lblMoreHelp.Height;
			

			m_lblShortDesc.Top  	  = m_LblTopic.Height;
			// The description fills the gap; with a 20-pixel topic label in that example it starts
			// at 20 and is 200-20-23 = 157 pixels tall.
			m_lblShortDesc.Size 	  = new Size(ClientRectangle.Width,ClientRectangle.Height-m_LblTopic.Height-m_lblMoreHelp.Height);
			
			ResumeLayout();
		}
		#endregion

		#region Help topic display and event handling
		private void DisplayHelpTopic(ICXHelpTopic tHTopic)
		{
			// There is a reason why we check here for Visible
			// and leave immediately if it does not apply:
			// We receive updates without the window being visible
			// anyway, so, instead of performing the update afterwards
			// (the time the user manually selects the window),
			// we could safe the work to synchronize with the currently
			// active help topic or simply refrain from it and do an
			// update whenever we receive one.
			// - For refreshing, e.g. when the drop down index of
			// the help topic dropdown changed.
			// - For switching to the window.
			if( !Visible )
				return;

			// A null topic blanks the title and description; the link label is left as it is.
			if(tHTopic==null)
			{
				m_LblTopic.L_Text = "";
				m_lblShortDesc.Text = "";
			}
			else
			{
				m_LblTopic.L_Text = tHTopic.GetTitle();
				
				// A description is shown only under a non-empty title; otherwise the description
				// area is cleared as well.
				if(m_LblTopic.L_Text!=null && m_LblTopic.L_Text.Length>0)
				{
					string lTMPDesc = tHTopic.GetDescription();
					
					if(lTMPDesc!=null && lTMPDesc.Length>0)
					{
						m_lblShortDesc.Font = RegularFont;
						m_lblShortDesc.Text = lTMPDesc;
					}
					else
					{
						// A missing or empty description shows a resource placeholder in italics
						// instead of leaving the area blank.
						m_lblShortDesc.Font = ItalicFont;
						m_lblShortDesc.Text = CXResMan.RM.GetString ( "hxmNoDesc" );
					}
				}
				else
				{
					m_lblShortDesc.Text = "";
				}
			}
			
		}
		
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			
			// With the caches dropped, RegularFont and ItalicFont are rebuilt from the new font on
			// their next use.
			m_regularFont = null;
			m_italicFont  = null;				
			
			m_LblTopic.Font = CXFonts.GetFont ( Font, FontStyle.Bold );
			
			// The description gets the plain new font here; DisplayHelpTopic switches it to
			// RegularFont or ItalicFont when the next topic is shown.
			m_lblShortDesc.Font = Font;
			m_lblMoreHelp.Font  = Font;
			
			// New fonts change the preferred heights, so the layout is computed again.
			adjustCtls();
		}
		
		protected override void OnThemeColorsChanged()
		{
			base.OnThemeColorsChanged();
			
			SetUIColors();
		}
		
		private void lblMoreHelp_Click(object sender, EventArgs e)
		{
			CXWinApplication.CurrentApplication.HelpManager.DisplayCurrentTopicHelp ( true );
		}
		
		private void lblMoreHelp_MouseEnter(object sender, EventArgs e)
		{
			// Hover colour; MouseLeave restores the normal link colour from the theme.
			m_lblMoreHelp.ForeColor = CXUITheme.Colors.LinkTextHot;
		}
		
		private void lblMoreHelp_MouseLeave(object sender, EventArgs e)
		{
			m_lblMoreHelp.ForeColor = CXUITheme.Colors.LinkText.Value;
		}
		
		private void helpTopicChanged(object sender, CXHelpTopicChangedEventArgs e)
		{
			DisplayHelpTopic(e.HelpTopic);
		}
		
		
		private void OnSchemaChanged_prjHndl(object sender, Valrozo.Main.SchemaChangedEventArgs pcea)
		{
			// A schema change empties the display, if it is visible, instead of reading the
			// current topic again.
			DisplayHelpTopic(null);
		}
		#endregion
    }
}
