/*
 * Cell editor for translation IDs. All instances share one GlobalizeTableModel, built lazily from
 * the project globalizer and dropped by ResetProjTransl. Its sorted ID list drives stepping to the
 * next or previous ID in the key handlers and prefix auto-fill, and the edit button opens a modal
 * translation dialog whose chosen ID becomes the cell value on OK.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Ctls.Menu;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Help;

using Valrozo.TypeLib;
using Valrozo.TypeLib.XML;
using Valrozo.TypeLib.XML.Renderer;

using Valrozo.Ctls.Globalization.Editor;
using Valrozo.Ctls.Property;

using Valrozo.Exc;
using Valrozo.Main;
using Valrozo.Dialog.TranslEditor;
using Valrozo.CYREZA;

namespace Valrozo.TypeLib.XML.TypeEditor
{
	public class CxTranslEditor : DefaultEditor
	{
		/// <summary>
		/// Static, so every editor and dialog sees the same model until ResetProjTransl clears it.
		/// </summary>
		static GlobalizeTableModel sm_tableModel;

		private IContainer components = null;
		//--------------------------------------------------------------------
		public CxTranslEditor(Type aReferredType)
			: base(aReferredType)
		{ L_Init(); }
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
				base.L_Dispose();
			}
		}
		//--------------------------------------------------------------------
		private void L_Init()
		{
			components = new System.ComponentModel.Container();
		}
		//--------------------------------------------------------------------
		public static void ResetProjTransl()
		{
			// Disposed before the reference is dropped; the next TranslTableModel access builds a
			// new model from ProjHandler.Inst.ProjectGlobalizer.
			if (sm_tableModel != null) {
				sm_tableModel.L_Dispose();
				sm_tableModel = null;
			}
		}
		//--------------------------------------------------------------------
		#region From DropDownEditor overridden event handlers

		protected override void Handle_KeyDown(KeyEventArgs ke)
		{
			if (ke.Modifiers == Keys.Alt) {
				base.Handle_KeyDown(ke);
			}
			else {
				string[] transIds = TranslTableModel.GetSortedTranslIDList();
				int foundIndex = -1;

				string enteredVal = "";
				// Null text counts as empty, so stepping down picks the first ID, as any non-empty
				// ID compares greater.
				if (EditingControl.Text != null) enteredVal = EditingControl.Text; 
				
				// Finds the first ID not below the entered text; an exact match moves on to the
				// next ID. With IDs "A", "C", "E": "C" gives "E", "B" gives "C", and "E" or "Z"
				// leave the text unchanged. This relies on the list being ordered the way
				// string.CompareTo orders.
				for (int i = 0; i < transIds.Length; i++) {
					string translID = transIds[i];
					int compVal = translID.CompareTo(enteredVal);
					if (compVal == 0) {
						if (i < (transIds.Length - 1)) foundIndex = i + 1;
						break;
					}
					else if (compVal > 0) {
						foundIndex = i;
						break;
					}
				}
				if (foundIndex >= 0) SetTextWithoutAutoFill(transIds[foundIndex]);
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
				string[] transIds = TranslTableModel.GetSortedTranslIDList();
				int foundIndex = -1;

				string enteredVal = "";
				if (EditingControl.Text != null) enteredVal = EditingControl.Text;

				// Mirror of Handle_KeyDown from the end: "C" gives "A", "D" gives "C", "A" stays;
				// empty text finds nothing, since no ID compares below it.
				for (int i = transIds.Length - 1; i >= 0; i--) {
					string translID = transIds[i];
					int compVal = translID.CompareTo(enteredVal);
					if (compVal == 0) {
						if (i > 0) foundIndex = i - 1;
						break;
					}
					else if (compVal < 0) {
						foundIndex = i;
						break;
					}
				}
				if (foundIndex >= 0) SetTextWithoutAutoFill(transIds[foundIndex]);
				ke.Handled = true;
			}
		}
		//--------------------------------------------------------------------
		protected override EditButtonType GetButtonType()
		{
			return EditButtonType.Dialog;
		}
		//--------------------------------------------------------------------
		protected override void ShowEditorWindow(bool initByMouse)
		{
			// ManualStopping is set only while the modal dialog is open.
			ManualStopping = true;
			DlgTranslation dlg = new DlgTranslation(TranslTableModel);
			// The dialog starts with the ID currently typed in the cell selected.
			dlg.CurrentTranslID = EditingControl.Text;
			DialogResult result = dlg.ShowDialog(Valrozo.CYREZA.CXWinApplication.CurrentApplication.StartWindow);
			ManualStopping = false;

			// Cancel leaves the value untouched; on OK both the stored value and the visible text
			// take the chosen ID.
			if (result == DialogResult.OK) {
				String newValue = dlg.CurrentTranslID;
				SetValueString(newValue);
				EditingControl.Text = newValue;
			}
			// The dialog is released on both paths.
			dlg.L_Dispose();
			dlg.Dispose();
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

			GlobalizeTableModel globalizeTableModel = TranslTableModel;
			string[] sortedTransIDList = globalizeTableModel.GetSortedTranslIDList();
			foreach (string translID in sortedTransIDList) {
				if (translID != null) {
					// The first ID in sorted order whose lower-case form starts with the typed
					// prefix wins; null entries are skipped, and no match gives a null value.
					if (translID.ToLower().StartsWith(aLowerCaseString)) {
						matchingVal = translID;
						break;
					}
				}
			}
			return new MatchingValue(matchingVal, anInsertIndex);
		}
		#endregion

		//--------------------------------------------------------------------
		internal static GlobalizeTableModel TranslTableModel
		{
			get
			{
				if (sm_tableModel == null) sm_tableModel = new GlobalizeTableModel(ProjHandler.Inst.ProjectGlobalizer, false);
				return sm_tableModel;
			}
		}
		//--------------------------------------------------------------------
	}
}
