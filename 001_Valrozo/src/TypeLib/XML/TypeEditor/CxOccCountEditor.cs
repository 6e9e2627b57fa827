/*
 * Cell editor for schema occurrence counts, in a Min or a Max variant fixed at construction.
 * Suggested values come from a command group built lazily by CountCmds, which backs the drop-down
 * menu, stepping through values in Handle_KeyDown and Handle_KeyUp, and prefix auto-fill. Between
 * cell and editor the Max variant maps the internal "unbounded" to its translated display text and
 * back, while other entries must parse as non-negative integers in the current culture, at least 1
 * for Max, before they are accepted.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using System.Globalization;

using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Ctls.Menu;
using Valrozo.CYREZA.Help;

using Valrozo.TypeLib;
using Valrozo.TypeLib.XML;
using Valrozo.TypeLib.XML.Renderer;

using Valrozo.Ctls.Property;

using Valrozo.Exc;
using Valrozo.Main;

namespace Valrozo.TypeLib.XML.TypeEditor
{
	public class CxOccCountEditor : DefaultEditor
	{
		public enum CountType
		{
			Min,
			Max
		}

		/// <summary>
		/// Built once by CountCmds; its order, ascending counts then the unbounded text for Max, is
		/// what the key handlers step through.
		/// </summary>
		private CXCommandGroup m_cmdGrpCountVals;
		/// <summary>
		/// Recreated by each GetDropDownSubForm call and disposed in L_Dispose.
		/// </summary>
		CXMenuItemRenderer m_countRend;

		CountType m_countType;
		
		private IContainer components = null;
		//--------------------------------------------------------------------
		public CxOccCountEditor(Type aReferredType, CountType aCountType)
			: base(aReferredType)
		{
			m_countType = aCountType;
			L_Init();
		}
		//--------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		//--------------------------------------------------------------------
		public override void L_Dispose()
		{
			if (!L_IsDisposed) {
				if (m_countRend != null) { m_countRend.L_Dispose(); m_countRend = null; }
				base.L_Dispose();
			}
		}
		//--------------------------------------------------------------------
		private void L_Init()
		{
			components = new System.ComponentModel.Container();
		}
		#region From DropDownEditor overridden event handlers
		//--------------------------------------------------------------------
		protected override void Handle_KeyDown(KeyEventArgs ke)
		{
			// With Alt held, the key is left to the base editor.
			if (ke.Modifiers == Keys.Alt) {
				base.Handle_KeyDown(ke);
			}
			else {
				int cmdIndex = GetCmdIndex(EditingControl.Text);
				// Text not in the list gives -1, which becomes 0, so stepping starts at the first
				// value; at the last entry nothing changes. E.g. Min with "5" (index 5) moves to
				// "10".
				if (cmdIndex >= -1 && (cmdIndex < m_cmdGrpCountVals.Count - 1)) {
					cmdIndex++;
					// m_cmdGrpCountVals is only filled by CountCmds, which GetCmdIndex above has
					// already run.
					DefaultEditorCommand defaultEditorCmd = m_cmdGrpCountVals[cmdIndex] as DefaultEditorCommand;
					if (defaultEditorCmd != null) SetTextWithoutAutoFill(defaultEditorCmd.Text);
				}
				// The key is marked handled even when the text stays the same.
				ke.Handled = true;
			}
		}
		//--------------------------------------------------------------------
		protected override void Handle_KeyUp(KeyEventArgs ke)
		{
			if (ke.Modifiers == Keys.Alt) {
				base.Handle_KeyUp(ke);
			}
			else {
				int cmdIndex = GetCmdIndex(EditingControl.Text);
				// Text not in the list is treated as one past the end, so it steps to the last
				// entry: for Max, "7" gives 9, then index 8, the unbounded text. At index 0
				// nothing changes.
				if (cmdIndex == -1) cmdIndex = m_cmdGrpCountVals.Count;
				if (cmdIndex > 0 && cmdIndex <= m_cmdGrpCountVals.Count) {
					cmdIndex = cmdIndex - 1;
					DefaultEditorCommand defaultEditorCmd = m_cmdGrpCountVals[cmdIndex] as DefaultEditorCommand;
					if (defaultEditorCmd != null) SetTextWithoutAutoFill(defaultEditorCmd.Text);
				}
				ke.Handled = true;
			}
		}
		//--------------------------------------------------------------------
		protected override void SetCellValue(object aValue)
		{
			// Only the Max variant knows "unbounded"; for Min that string goes to the base
			// unchanged.
			if (m_countType == CountType.Max && aValue != null && aValue.Equals("unbounded")) {
				SetTextWithoutAutoFill(XMLSchema.MaxOccUnboundedTransl);
			}
			else {
				base.SetCellValue(aValue);
			}
		}
		//--------------------------------------------------------------------
		protected override string GetInternalValStringFromUIString(string aUIValString)
		{
			string internalVal = aUIValString;
			if (aUIValString != null && aUIValString.Length > 0) {
				// Reverses SetCellValue: the translated text is stored as "unbounded".
				if (m_countType == CountType.Max && aUIValString.Equals(XMLSchema.MaxOccUnboundedTransl)) {
					internalVal = "unbounded";
				}
				else {
					CultureInfo culture = Thread.CurrentThread.CurrentCulture;
					int intVal = 0;
					try {
						// The editing control's text is parsed, not aUIValString; parsing only
						// checks the value, and aUIValString is returned unchanged.
						intVal = int.Parse(EditingControl.Text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite,culture);
					}
					catch (FormatException fe) {
						Valrozo.CYREZA.CXWAUtil.L_Ignore(fe);
						ThrowFormatErrException();
					}
					// Min accepts 0 and up, Max 1 and up; e.g. Max with "0", or either variant
					// with "-2", is rejected.
					if (intVal < 0 || (m_countType == CountType.Max && intVal == 0)) {
						ThrowFormatErrException();
					}
				}
			}
			return internalVal;
		}
		//--------------------------------------------------------------------
		private void ThrowFormatErrException()
		{
			// The message pair depends on the variant; both use the same help topic.
			if (m_countType == CountType.Min) {
				throw new Valrozo.Exc.StnException(Valrozo.CYREZA.CXResMan.RM.GetString("msgFmtErrOccMinCntM"),
										   Valrozo.CYREZA.CXResMan.RM.GetString("msgFmtErrOccMinCntH"),
										   new CXHelpAttribute("hdlgErrFmtOccCnt"));
			}
			else {
				throw new Valrozo.Exc.StnException(Valrozo.CYREZA.CXResMan.RM.GetString("msgFmtErrOccMaxCntM"),
										   Valrozo.CYREZA.CXResMan.RM.GetString("msgFmtErrOccMaxCntH"),
										   new CXHelpAttribute("hdlgErrFmtOccCnt"));
			}
		}
		//--------------------------------------------------------------------
		private int GetCmdIndex(string aCountVal)
		{
			// Searches the whole list; calling CountCmds here also makes sure the list exists.
			return GetCmdIndex(aCountVal, 0, CountCmds.Count - 1);
		}
		//--------------------------------------------------------------------
		private int GetCmdIndex(string aCountVal, int aStartIndex, int anEndIndex)
		{
			int foundIx = -1;
			for (int i = aStartIndex; i <= anEndIndex; i++) {
				// Entries that are not DefaultEditorCommand are skipped; the text must match
				// exactly and case-sensitively, and the first match wins.
				DefaultEditorCommand defaultEditorCmd = m_cmdGrpCountVals[i] as DefaultEditorCommand;
				if (defaultEditorCmd != null) {
					if (defaultEditorCmd.Text.Equals(aCountVal)) {
						foundIx = i;
						break;
					}
				}
			}
			return foundIx;
		}
		//--------------------------------------------------------------------
		protected override CXSubForm GetDropDownSubForm()
		{
			CXMenuForm menu = null;

			Form startWin = Valrozo.CYREZA.CXWinApplication.CurrentApplication.StartWindow;
			// The wait cursor is reset in the finally block even if building the menu throws.
			startWin.Cursor = Cursors.WaitCursor;
			try {
				CXCommandGroup cmdGroup = CountCmds;
				if (cmdGroup != null) {
          m_countRend = new CXMenuItemRenderer(typeof(CXGenericCommand));
					m_countRend.HideSubMenuColumn = true;
					menu = new CXMenuForm(m_countRend);
					menu.OnlyHideForm = true;
					menu.CmdGroup = cmdGroup;
				}
			}
			finally {
				startWin.Cursor = Cursors.Default;
			}
			return menu;
		}
	//--------------------------------------------------------------------
		protected override EditButtonType GetButtonType()
		{
			return EditButtonType.Combo;
		}
		//--------------------------------------------------------------------
		protected override void PrepareDropDownWindow()
		{
 			CXMenuItemGrpCtl mainCtl = DropDownWindow.MainControl as CXMenuItemGrpCtl;
			if (mainCtl != null) {
				// Scrolls to the top, then marks only the entry matching the current text; for
				// text not in the list the index passed is -1.
				mainCtl.EnsureItemVisibility(0);
				int cmdIndex = GetCmdIndex(EditingControl.Text);
				mainCtl.UnCheckAll();
				mainCtl.Check(cmdIndex);
			}
		}
		//--------------------------------------------------------------------
		protected override bool CanHandleAutoFill
		{
			get
			{
				return true;
			}
		}
		//--------------------------------------------------------------------
		protected override MatchingValue FindMatchingValueString(string aLowerCaseString, int anInsertIndex)
		{
			string matchingVal = null;

			foreach (CXCommandElement cmdElem in CountCmds) {
				DefaultEditorCommand defaultEditorCmd = cmdElem as DefaultEditorCommand;
				if (defaultEditorCmd != null) {
					if (defaultEditorCmd.Text != null) {
						// Entries are scanned in list order, so "1" matches "1" before "10"; for
						// Max, typed letters can only match the unbounded text.
						if (defaultEditorCmd.Text.ToLower().StartsWith(aLowerCaseString)) {
							matchingVal = defaultEditorCmd.Text;
							break;
						}
					}
				}
			}
			return new MatchingValue(matchingVal, anInsertIndex);
		}
		#endregion

		//--------------------------------------------------------------------
		private CXCommandGroup CountCmds
		{
			get
			{
				// Built on first use only; the content depends solely on m_countType, which never
				// changes after construction.
				if (m_cmdGrpCountVals == null) {
					m_cmdGrpCountVals = new CXCommandGroup("grpCountVals", false, false);
					string[] resIDs = null;
					if (m_countType == CountType.Min) {
						// Each string is used directly as a command text; Min starts at 0 and Max
						// at 1, matching the bounds GetInternalValStringFromUIString enforces.
						resIDs = new string[] { "0", "1", "2", "3", "4", "5", "10", "15", "20" };
					}
					else {
						resIDs = new string[] { "1", "2", "3", "4", "5", "10", "15", "20" };
					}
					foreach (string resID in resIDs) {
						m_cmdGrpCountVals.@add(new DefaultEditorCommand(this, resID));
					}
					// The unbounded entry comes last, which is why KeyUp from text not in the list
					// lands on it.
					if (m_countType == CountType.Max)
						m_cmdGrpCountVals.@add(new DefaultEditorCommand(this, XMLSchema.MaxOccUnboundedTransl));
				}
				return m_cmdGrpCountVals;
			}
		}
		//--------------------------------------------------------------------
	}
}
