/*
 * Draws a table cell holding a file path. Text that is too long is shortened in the middle with an
 * ellipsis, and editing uses a dialog button. The raw value given to L_SetText is kept so the
 * tooltip can show the full path resolved by the current project.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Valrozo.Exc;
using Valrozo.Main;
using Valrozo.Model;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

using Valrozo.TypeLib.XML;
using Valrozo.TypeLib.XML.Format;

namespace Valrozo.TypeLib.XML.Renderer
{
	public class CxPathRenderer : DefaultRenderer
	{
		/// <summary>
		/// Raw path as passed to L_SetText; the displayed Text may be a converted form of it.
		/// </summary>
		private string m_oriPath;

		public CxPathRenderer(Type aReferredType):
			base(aReferredType)
		{
			L_Init();
		}

		public override void L_Dispose()
		{
			if (!L_IsDisposed)
			{
				base.L_Dispose();
			}
		}

		private void L_Init()
		{
			// EllipsisPath keeps the start and the file name of a long path and drops the middle.
			this.VerticAlign = StringAlignment.Center;
			this.Trimming = StringTrimming.EllipsisPath;
			m_oriPath = null;
		}

		public override object Clone()
		{
            CxPathRenderer lWin = new CxPathRenderer(this.ReferredType);
			this.CloneContent(lWin);
			return lWin;
		}

		protected override void CloneContent(CXGenCellRenderer aGenCellRend)
		{
			base.CloneContent (aGenCellRend);

			CxPathRenderer lWin = (CxPathRenderer) aGenCellRend;
			// Assigning through ButtonType also sets CustomButtonControl on the clone. A later
			// SetSchemaObject therefore keeps this button unless the facets define an enumeration.
			lWin.ButtonType = this.ButtonType;
			lWin.m_oriPath = this.m_oriPath;
		}

		/// <summary>
		/// A value that is not a string is stored as a null path. The text conversion in the base
		/// still runs.
		/// </summary>
		public override void L_SetText(object anObj)
		{
			if (anObj == null)
				m_oriPath = null;
			else
				m_oriPath = anObj as string;

			base.L_SetText(anObj);
		}

		protected override EditButtonType GetButtonType()
		{
			return EditButtonType.Dialog;
		}

		/// <summary>
		/// Shows the resolved full path only when it adds something. When there is no current
		/// project, or no path text results, the base tooltip is used.
		/// </summary>
		protected override string GetToolTipText()
		{
			string result = null;
			Project prj = ProjHandler.Inst.CurrentProject;
			if (prj != null)
			{
				string prompt = "";
				string compPath = prj.GetFullPathDisplayString(m_oriPath);
				int width = this.GetClientRectangle().Width;
				// The client width is smaller than the width the text needs, so the text is
				// shortened on screen. The base tooltip is then followed by the full path on a new
				// line, unless the two are equal.
				if (width < L_PreferredTextSize.Width)
				{
					prompt = base.GetToolTipText();
					if (compPath != prompt)
						prompt += '\n' + compPath;
					result = prompt;
				}
				else
				{
					// The text fits, so the full path is shown only if it differs from the
					// displayed text.
					if (compPath != this.Text)
						result = compPath;
				}
			}

			// Covers a missing project, a null path, or a path equal to the displayed text.
			if (string.IsNullOrEmpty(result))
				result = base.GetToolTipText();

			return result;
		}

	}
}
