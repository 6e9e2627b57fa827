/*
 * A text editor control that takes its font and tab width from an EditorProperties object and can
 * shade one matching bracket pair. Setting BracketHighlight repaints the previous pair with the
 * plain background before shading the new pair with a mix of the control's background and the
 * theme's highlight color. All instances share one lazily created XML formatting policy.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.TextEdit.Text;
using Valrozo.TextEdit.Highlight;
using Valrozo.TextEdit.Base;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.TextEdit
{
	public class CodeEditor : GenTextEditor
	{
		static IFormattingPolicy	sm_formattingPolicy = null;

		EditorProperties			m_editorProps;
		BracketHighlightCtlr		m_bracketHighlightCtlr;
		BracketPairLocation			m_currBracketHighlight;

		public CodeEditor()
		{
			L_Init();
		}

		internal override void L_Dispose()
		{
			// Runs only while the text control still exists, and releases this class's objects
			// before the base class disposes.
			if(TextControl != null)
			{
				m_currBracketHighlight = null;
				m_bracketHighlightCtlr.L_Dispose();
				m_bracketHighlightCtlr = null;

				m_editorProps.L_Dispose();
				m_editorProps = null;

				base.L_Dispose();
			}
		}

		void L_Init()
		{
			m_editorProps = new EditorProperties();
			TextControl.Font = m_editorProps.Font;
			TextControl.SetTabWidth(m_editorProps.TabWidth);

			m_bracketHighlightCtlr = new BracketHighlightCtlr(this);
		}

		static IFormattingPolicy DefaultFormattingPolicy
		{
			get
			{
				if(sm_formattingPolicy == null)
				{
					sm_formattingPolicy = new XMLFormattingPolicy();
				}
				return sm_formattingPolicy;
			}
		}

		protected override void InitTextControl()
		{
			base.InitTextControl();
		}

		public IFormattingPolicy FormattingPolicy
		{
			get
			{
				return DefaultFormattingPolicy;
			}
		}

		public EditorProperties EditorProperties
		{
			get
			{
				return m_editorProps;
			}
		}

		public BracketPairLocation BracketHighlight
		{
			get
			{
				return m_currBracketHighlight;
			}
			set
			{
				// Assigning the same pair does nothing. The old pair is unshaded first, so at most
				// one pair stays highlighted.
				if(m_currBracketHighlight != value)
				{
					if(m_currBracketHighlight != null)
					{
						SetHighlight(m_currBracketHighlight, false);
					}
					m_currBracketHighlight = value;
					if(m_currBracketHighlight != null)
					{
						SetHighlight(m_currBracketHighlight, true);
					}
				}
			}
		}

		void SetHighlight(BracketPairLocation aPairLocation, bool onState)
		{
			Color	back = TextControl.BackColor;

			if(onState)
			{
				back = CXColorUtil.MixColor(back, CXUITheme.Colors.Highlight.Value, 200);
			}
			// Each bracket gets a one-character background span, with the foreground left as
			// Color.Empty.
			TextHighlight[] highlight = new TextHighlight[]
											{
												new TextHighlight(aPairLocation.OpenCharPos, 1, back, Color.Empty),
												new TextHighlight(aPairLocation.CloseCharPos, 1, back, Color.Empty)
											};

			TextControl.SetTextColors(highlight);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);
			// The tab width is applied again after a font change. The check skips this when there
			// is no text control.
			if (TextControl!=null)
			{
				TextControl.SetTabWidth(m_editorProps.TabWidth);
			}
		}

	}
}
