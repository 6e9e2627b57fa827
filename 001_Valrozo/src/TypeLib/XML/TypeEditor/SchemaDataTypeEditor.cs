/*
 * A combo-style cell editor for picking an XML schema data type. The built-in types sit in a menu
 * shared by every instance, and the editor adds the named global simple types of the current
 * schema file and, depending on EditorType, its complex types. SetCellValue rebuilds the
 * per-instance group and a flat list of every DataTypeEditorCommand, then derives a type category
 * from the value's prefix. Every lookup matches on the pair of display text and category. Key
 * events step through the flat list, the drop-down checks the matching entry, input is checked
 * against the list, and the stored value is the entry's qualified name.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

using Valrozo.Exc;
using Valrozo.Ctls.Property;
using Valrozo.Model;
using Valrozo.Model.Schema;
using Valrozo.TypeLib.XML.Renderer;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.Menu;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Help;

namespace Valrozo.TypeLib.XML.TypeEditor
{
	/// <summary>
	/// Editor for Schema Attribute Data Types
	/// </summary>
	public class SchemaDataTypeEditor : 
		DefaultEditor, ICXSubCommandProvider
	{
		// ========== Public Enums ========== 

		/// <summary>
		/// Defines the type of the editor
		/// </summary>
		public enum EditorType
		{
			/// <summary>
			/// Lets user edit Simple Types
			/// </summary>
			Simple,

			/// <summary>
			/// Lets user edit Complex Types with Simple Content
			/// </summary>
			ComplexSCont,

			/// <summary>
			/// Lets user edit all Complex Types, including inheriting from
			/// other Complex Types
			/// </summary>
			Complex
		}

		// ========== Instance Variables ========== 

		private static CXCommandGroup
			sm_cmdGrpFullTypesMenu;

		/// <summary>
		/// A placeholder submenu inside the shared type menu. It fetches its entries from whichever
		/// editor is currently set as its SubCmdProvider, and the recursive walkers below skip it.
		/// </summary>
		private static CXCommandGroup
			sm_cmdGrpMnuUserDefTypes;

		/// <summary>
		/// A single menu form shared by all instances and created on the first drop-down.
		/// </summary>
		private static CXMenuForm
			sm_menFrmDataTypes;

		/// <summary>
		/// Defines the type of the editor
		/// </summary>
		private EditorType
			m_edType;

		/// <summary>
		/// How the actual entered DataType should be handled
		/// </summary>
		private SchemaDataTypeRenderer.SDTypeCategory 
			m_typeCat;

		/// <summary>
		/// Holds the user-defined types of this editor's schema file. It is emptied and refilled on
		/// every SetCellValue.
		/// </summary>
		private CXCommandGroup
			m_cmdGrpProvidedUserDefTypes;

		/// <summary>
		/// A flat, depth-first list of all entries, built-in types first and user-defined types
		/// after them. Key navigation uses its indices.
		/// </summary>
		private List<DataTypeEditorCommand>
			m_dataTypeCmdList;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer 
			components = null;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="aReferredType"></param>
		/// <param name="anEditorType"></param>
		public SchemaDataTypeEditor(Type aReferredType, EditorType anEditorType)
			: base(aReferredType)
		{
			m_edType = anEditorType;
			L_Init();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		public override void L_Dispose()
		{
			if (!L_IsDisposed)
			{
				base.L_Dispose();

				// Only the list is cleared; the command objects stay in their groups.
				if (m_dataTypeCmdList != null)
				{
					m_dataTypeCmdList.Clear();
					m_dataTypeCmdList = null;
				}

				if (m_cmdGrpProvidedUserDefTypes != null)
				{
					m_cmdGrpProvidedUserDefTypes.SimpleClear();
					m_cmdGrpProvidedUserDefTypes = null;
				}
			}
		}

		private void L_Init()
		{
			//
			// Required for Windows Form Designer support
			//
			components = new System.ComponentModel.Container();

			m_cmdGrpProvidedUserDefTypes = 
				new CXCommandGroup("userDefGrp", false, false);

			m_dataTypeCmdList = new List<DataTypeEditorCommand>();
		}

		// ========== ICXSubCommandProvider Event handlers ========== 

		/// <param name="aCmdGrp">the calling CXCommandGroup</param>
		/// <returns></returns>
		public CXCommandGroup GetSubCommands(CXCommandGroup aCmdGrp)
		{
			return m_cmdGrpProvidedUserDefTypes;
		}

		protected override void Handle_KeyDown(KeyEventArgs ke)
		{
			// Alt-modified keys go to the base handler. Every other key cycles the entry and is
			// marked handled.
			if (ke.Modifiers == Keys.Alt)
			{
				base.Handle_KeyDown(ke);
			}
			else
			{
				int idx = GetCmdIndex(EditingControl.Text, m_typeCat);
				// Moves to the next entry. With 5 entries, text that matches nothing (-1) selects
				// entry 0 and index 3 selects entry 4. At index 4, the last entry, nothing
				// changes.
				if (idx >= -1 && idx < (m_dataTypeCmdList.Count - 1))
				{
					DataTypeEditorCommand newCmd = m_dataTypeCmdList[idx + 1];
					// The category is set before the text because the pair of text and category
					// identifies the entry in later lookups.
					m_typeCat = newCmd.TypeCategory;
					SetTextWithoutAutoFill(newCmd.Text);
				}
				ke.Handled = true;
			}
		}

		protected override void Handle_KeyUp(KeyEventArgs ke)
		{
			if (ke.Modifiers == Keys.Alt)
			{
				base.Handle_KeyUp(ke);
			}
			else
			{
				int idx = GetCmdIndex(EditingControl.Text, m_typeCat);
				// An unmatched text is treated as one past the end, so it selects the last entry.
				// With 5 entries, -1 becomes 5 and selects entry 4, while index 0 stays unchanged.
				if (idx == -1)
				{
					idx = m_dataTypeCmdList.Count;
				}
				if (idx > 0 && idx <= m_dataTypeCmdList.Count)
				{
					DataTypeEditorCommand newCmd = m_dataTypeCmdList[idx - 1];
					m_typeCat = newCmd.TypeCategory;
					SetTextWithoutAutoFill(newCmd.Text);
				}
				ke.Handled = true;
			}
		}


		protected override CXSubForm GetDropDownSubForm()
		{
			if (sm_menFrmDataTypes == null)
			{
				// The wait cursor covers construction, and the finally block restores it even if
				// construction throws.
				Form startWin = CXWinApplication.CurrentApplication.StartWindow;
				startWin.Cursor = Cursors.WaitCursor;
				CXMenuForm menuForm = null;

				try
				{
					menuForm = new CXMenuForm();
					// These settings let the shared form be hidden and shown again rather than
					// destroyed.
					menuForm.DisposeRestricted = true;
					menuForm.OnlyHideForm = true;
				}
				finally
				{
					startWin.Cursor = Cursors.Default;
				}
				sm_menFrmDataTypes = menuForm;
			}
			return sm_menFrmDataTypes;
		}

		protected override void PrepareDropDownWindow()
		{
			CXMenuForm menuForm = DropDownWindow as CXMenuForm;
			if (menuForm != null)
			{
				// The group is assigned only once because both the form and the group are static.
				if (menuForm.CmdGroup == null)
				{
					menuForm.CmdGroup = sm_cmdGrpFullTypesMenu;
				}
				// The shared commands are pointed at this editor on each drop-down, so a chosen
				// command calls SetDataTypeFromUI on the editor that opened the menu.
				SetCmdTypeEditor(sm_cmdGrpFullTypesMenu);
				// The placeholder submenu now asks this editor for its entries through
				// GetSubCommands.
				sm_cmdGrpMnuUserDefTypes.SubCmdProvider = this;
				CheckCommand();
			}
		}

		private void SetCmdTypeEditor(CXCommandGroup aCmdGrp)
		{
			// The placeholder is skipped because the provided group's commands were created with
			// this editor already.
			if (aCmdGrp != null && aCmdGrp != sm_cmdGrpMnuUserDefTypes)
			{
				foreach (CXCommandElement cmdElem in aCmdGrp)
				{
					DataTypeEditorCommand dtCmd = cmdElem as DataTypeEditorCommand;
					if (dtCmd != null)
					{
						dtCmd.SetTypeEditor(this);
					}
					else
					{
						CXCommandGroup subGrp = cmdElem as CXCommandGroup;
						if (subGrp != null)
						{
							SetCmdTypeEditor(subGrp);
						}
					}
				}
			}
		}

		private void CheckCommand()
		{
			// With no match, dtCmd stays null and every toggle group is unchecked.
			int idx = GetCmdIndex(EditingControl.Text, m_typeCat);
			DataTypeEditorCommand dtCmd = null;
			if (idx >= 0)
			{
				dtCmd = m_dataTypeCmdList[idx];
			}
			CheckCommand(dtCmd, sm_cmdGrpFullTypesMenu);
			CheckCommand(dtCmd, m_cmdGrpProvidedUserDefTypes);
		}

		private void CheckCommand(DataTypeEditorCommand aDTCmd, CXCommandGroup aCmdGrp)
		{
			// Descends through plain groups to reach the toggle groups. A toggle group checks the
			// entry only if it contains it and otherwise clears its checks, so a selection in one
			// group leaves no stale check in the others.
			if (aCmdGrp != sm_cmdGrpMnuUserDefTypes)
			{
				if (aCmdGrp.IsToggleGroup())
				{
					bool chkCmd = (aDTCmd != null);
					if (chkCmd)
					{
						int idxInGrp = aCmdGrp.IndexOf(aDTCmd);
						chkCmd = (idxInGrp >= 0);
					}
					if (chkCmd)
					{
						aCmdGrp.check(aDTCmd);
					}
					else
					{
						aCmdGrp.uncheckAll();
					}
				}
				else
				{
					foreach (CXCommandElement cmdElem in aCmdGrp)
					{
						CXCommandGroup subGrp = cmdElem as CXCommandGroup;
						if (subGrp != null)
						{
							CheckCommand(aDTCmd, subGrp);
						}
					}
				}
			}
		}

		protected override bool CanHandleAutoFill
		{
			get
			{
				return true;
			}
		}

		protected override MatchingValue FindMatchingValueString(
			string aLowerCaseString, int anInsertIndex)
		{
			string matchingVal = null;

			// The first entry in list order whose text starts with the typed prefix wins, so a
			// built-in type beats a user-defined one with the same start. Its category becomes the
			// current one.
			foreach (DataTypeEditorCommand dtcmd in m_dataTypeCmdList)
			{
				if (dtcmd.Text != null && 
					dtcmd.Text.ToLower().StartsWith(aLowerCaseString))
				{
					matchingVal = dtcmd.Text;
					m_typeCat = dtcmd.TypeCategory;
					break;
				}
			}
			if (matchingVal == null)
			{
				// With no match the category resets to None, so the text fails validation until it
				// matches an entry.
				m_typeCat = SchemaDataTypeRenderer.SDTypeCategory.None;
			}
			return new MatchingValue(matchingVal, anInsertIndex);
		}

		protected override EditButtonType GetButtonType()
		{
			return EditButtonType.Combo;
		}

		protected override Size CalcPreferredSize()
		{
			Size sz = base.CalcPreferredSize();
			// Adds 16 px for the icon and a 4 px gap, and makes the height at least the 16 px icon
			// height.
			sz.Width = sz.Width + 16 + 4;

			int imgHeight = 16;
			if (imgHeight > sz.Height)
			{
				sz.Height = imgHeight;
			}
			return sz;
		}

		protected override Rectangle GetClientRectangle()
		{
			Rectangle rect = base.GetClientRectangle();
			// Reserves 20 px on the left (16 px icon plus 4 px gap) by narrowing the text area and
			// shifting it right. OnPaint draws the icon into this strip.
			int width = 20;
			rect.Width -= width;
			rect.Offset(width, 0);
			return rect;
		}

		protected override string GetInternalValStringFromUIString(string aUIValString)
		{
			string internalStr = null;
			// Maps the displayed text under the current category to the stored qualified name. The
			// result is null when no entry matches.
			int idx = GetCmdIndex(aUIValString, m_typeCat);
			if (idx >= 0)
			{
				internalStr = m_dataTypeCmdList[idx].XmlDataTypeName;
			}
			return internalStr;
		}

		protected override void SetCellValue(object aValue)
		{
			// The order matters. The shared menu must exist and the user group must be rebuilt
			// before the flat list is made, and the list and category must both be set before the
			// UI name can be looked up.
			SetFullDataTypesCmdGrp();
			SetUserDefDataTypeGrp();
			InitDataTypeCmdList();
			SetTypeCategory(aValue);

			string strVal = aValue as string;
			if (!string.IsNullOrEmpty(strVal))
			{
				strVal = GetDataTypeUIName(strVal);
			}

			// A value that is not a string, or that has no entry under its category, is shown
			// through the base implementation.
			if (!string.IsNullOrEmpty(strVal))
			{
				SetTextWithoutAutoFill(strVal);
			}
			else
			{
				base.SetCellValue(aValue);
			}
		}

		private void SetFullDataTypesCmdGrp()
		{
			if (sm_cmdGrpFullTypesMenu == null)
			{
				sm_cmdGrpFullTypesMenu = new CXCommandGroup("dTypes", false, false);
				AddDataTypeCmds(sm_cmdGrpFullTypesMenu,
					XMLSchema.SUPPORTED_STNSCHEMASIMPLETYPENAMES,
					"stnDTypes");

				CXCommandGroup extDTypesGrp = new CXCommandGroup("extDTypes", true, false);
				extDTypesGrp.Text = CXResMan.RM.GetString("cmdDataTypesEdMoreSTypes");
				AddDataTypeCmds(extDTypesGrp,
					XMLSchema.SUPPORTED_EXTSCHEMASIMPLETYPENAMES,
					"extDTypes");
				sm_cmdGrpFullTypesMenu.add(extDTypesGrp);

				sm_cmdGrpMnuUserDefTypes = new CXCommandGroup(
					"userDTypes", 
					true, 
					false);
				sm_cmdGrpMnuUserDefTypes.Text = CXResMan.RM.GetString("cmdDataTypesEdUserTypes");
				sm_cmdGrpFullTypesMenu.add(sm_cmdGrpMnuUserDefTypes);
			}
		}

		/// <summary>
		/// Adds disting data types as commands to the passed group
		/// </summary>
		private void AddDataTypeCmds(CXCommandGroup aCmdGrp, 
			string[] aDataTypeNameList, string aNewGrpName)
		{
			// An empty name in the list acts as a separator: it closes the current subgroup, if it
			// is not empty, and starts a new one. For example, ["a","b","","c"] gives two
			// subgroups, [a,b] and [c].
			CXCommandGroup newGrp = new CXCommandGroup("aNewGrpName", false, true);

			foreach (string dtName in aDataTypeNameList)
			{
				if (dtName.Length == 0)
				{
					// put commands in extra group. 
					if (newGrp.Count > 0) 
					{
						aCmdGrp.add(newGrp);
					}
					newGrp = new CXCommandGroup("aNewGrpName", false, true);
					continue;
				}
				else
				{
					// Only the display text is translated. XmlDataTypeName keeps the untranslated
					// name from the list.
					string translatedName = TranslateDataType(dtName);
					DataTypeEditorCommand cmdDataType = new DataTypeEditorCommand(
						this, 
						translatedName,
						dtName,
						SchemaDataTypeRenderer.SDTypeCategory.System);

					newGrp.add(cmdDataType);
				}
			}
			if (newGrp.Count > 0)
			{
				aCmdGrp.add(newGrp);
			}
		}

		private void SetUserDefDataTypeGrp()
		{
			// The old commands are discarded so that the menu reflects the current schema file.
			// Without a schema file the group stays empty.
			m_cmdGrpProvidedUserDefTypes.DisposeContent();
			
			SchemaFile schemaFile = GetSchemaFile();
			if (schemaFile != null)
			{
				CXCommandGroup simGenCmdGrp 
					= new CXCommandGroup("simpleTypeCmds", false, true);

				List<GenSchemaCmp> simGenRootList 
					= schemaFile.GetAllNamedGlobalSchemaComponents(
					SchemaCmpType.SimpleType);
				foreach (GenSchemaCmp gsc in simGenRootList)
				{
					// exclude core data type Schemas
					if (!gsc.DisplayName.StartsWith("cdt_"))
					{
						// for identification reasons we add the 'ldsc' prefix.
						// this happens, because the SDTypeCategory can't be
						// indentified in the real data type
						string dCmdTxt 
							= "ldsc" 
							+ ":" 
							+ gsc.DisplayName;

						// The entry shows the plain display name, stores "ldsc:" plus that name,
						// and has the category GSimple.
						DataTypeEditorCommand dCmd = new DataTypeEditorCommand(this, 
							gsc.DisplayName, dCmdTxt, SchemaDataTypeRenderer.SDTypeCategory.GSimple);

						simGenCmdGrp.add(dCmd);
					}
				}
				if (simGenCmdGrp.Count > 0)
				{
					m_cmdGrpProvidedUserDefTypes.add(simGenCmdGrp);
				}

				// A Simple editor lists no complex types.
				if (m_edType != EditorType.Simple)
				{
					CXCommandGroup compGenCmdGrp 
						= new CXCommandGroup("cmplxTypeCmds", false, true);
					List<GenSchemaCmp> compGenRootList 
						= schemaFile.GetAllNamedGlobalSchemaComponents(SchemaCmpType.ComplexType);
					foreach (GenSchemaCmp gcc in compGenRootList)
					{
						bool insertAsCommand = true;
						// ComplexSCont accepts only complex types whose single child component is
						// SimpleContent. Complex accepts every named complex type.
						if (m_edType == EditorType.ComplexSCont)
						{
							if (gcc.L_Components.Count != 1)
							{
								insertAsCommand = false;
							}
							else
							{
								GenSchemaCmp ccChild = gcc.L_Components[0] as GenSchemaCmp;
								if (ccChild == null || 
									ccChild.SchemaComponentType != SchemaCmpType.SimpleContent)
								{
									insertAsCommand = false;
								}
							}
						}
						if (insertAsCommand)
						{
							// for identification reasons we add the 'ldsc' prefix.
							// this happens, because the SDTypeCategory can't be
							// indentified in the real data type
							string dCmdTxt 
								= "ldsc" 
								+ ":" 
								+ gcc.DisplayName;

							DataTypeEditorCommand dCmd = new DataTypeEditorCommand(this, 
								gcc.DisplayName, dCmdTxt, SchemaDataTypeRenderer.SDTypeCategory.GComplex);

							compGenCmdGrp.add(dCmd);
						}
					}
					if (compGenCmdGrp.Count > 0)
					{
						m_cmdGrpProvidedUserDefTypes.add(compGenCmdGrp);
					}
				}
			}
		}

		private void InitDataTypeCmdList()
		{
			// The list is refilled in menu order, depth-first, with built-in entries first and
			// user-defined entries after them.
			m_dataTypeCmdList.Clear();
			InitDataTypeCmdList(sm_cmdGrpFullTypesMenu);
			InitDataTypeCmdList(m_cmdGrpProvidedUserDefTypes);
		}

		private void InitDataTypeCmdList(CXCommandGroup aCmdGrp)
		{
			// The placeholder is skipped because its content is the provided group, which is added
			// separately; walking both would list its entries twice.
			if (aCmdGrp != null && aCmdGrp != sm_cmdGrpMnuUserDefTypes)
			{
				foreach (CXCommandElement cmdElem in aCmdGrp)
				{
					DataTypeEditorCommand dtCmd = cmdElem as DataTypeEditorCommand;
					if (dtCmd != null)
					{
						m_dataTypeCmdList.Add(dtCmd);
					}
					else
					{
						CXCommandGroup subGrp = cmdElem as CXCommandGroup;
						if (subGrp != null)
						{
							InitDataTypeCmdList(subGrp);
						}
					}
				}
			}
		}

		/// <summary>
		/// Defines the handling of the passed value
		/// </summary>
		private void SetTypeCategory(object aValue)
		{
			SchemaDataTypeRenderer.SDTypeCategory typeCat 
				= SchemaDataTypeRenderer.SDTypeCategory.None;

			// A null value, a value with no colon, an empty prefix or an unknown prefix leaves the
			// category None.
			if (aValue != null)
			{
				string dtQName = aValue.ToString();
				int colonIdx = dtQName.IndexOf(':');
				// let's handle it as a qualified name
				if (colonIdx >= 0)
				{
					string prefix = dtQName.Substring(0, colonIdx);
					if (prefix.Length > 0)
					{
						switch (prefix)
						{
							// For example, "xs:string" is System. "ldsc:Foo" is GSimple if a
							// global simple type Foo exists, otherwise GComplex if a complex type
							// Foo exists, and otherwise None.
							case "xs":
								typeCat = SchemaDataTypeRenderer.SDTypeCategory.System;
								break;

							case "ldsc":
								// examine whether the suffix is a global simpleType
								// or complexType. In that case set the approriate
								// typecategory
								if ((colonIdx + 1) < dtQName.Length)
								{
									string dtName = dtQName.Substring(colonIdx + 1);

									// core data types go in system type category
									if (dtName.StartsWith("cdt_"))
									{
										// This break leaves the switch, so names starting with
										// "cdt_" never trigger a schema lookup.
										typeCat = SchemaDataTypeRenderer.SDTypeCategory.System;
										break;
									}

									SchemaFile sf = GetSchemaFile();
									if (sf != null)
									{
										GenSchemaCmp gsCmp 
											= sf.GetNamedGlobalSchemaComponent(
											dtName, SchemaCmpType.SimpleType);
										// The simple type is tried first, so a name declared as
										// both simple and complex counts as GSimple.
										if (gsCmp == null)
										{
											gsCmp = sf.GetNamedGlobalSchemaComponent(
												dtName, SchemaCmpType.ComplexType);
											if (gsCmp != null)
											{
												typeCat = SchemaDataTypeRenderer.SDTypeCategory.GComplex;
											}
										}
										else
										{
											typeCat = SchemaDataTypeRenderer.SDTypeCategory.GSimple;
										}
									}
								}
								break;
						}
					}
				}
			}
			m_typeCat = typeCat;
		}

		private SchemaFile GetSchemaFile()
		{
			SchemaFile sFile = null;
			// Returns null unless the table model is a MemberSpecTableModel whose current
			// component is a GenSchemaCmp that yields a SchemaFile.
			MemberSpecTableModel tMod = TableView.TableModel as MemberSpecTableModel;
			if (tMod != null)
			{
				GenSchemaCmp gsCmp = tMod.CurrentComponent as GenSchemaCmp;
				if (gsCmp != null)
				{
					sFile = gsCmp.GetSchemaComponent() as SchemaFile;
				}
			}
			return sFile;
		}

		/// <summary>
		/// Gets the UI name of the passed DataType. If no DataType can
		/// be found in the current TypeCategory, null is returned
		/// </summary>
		private string GetDataTypeUIName(string aDataTypeQName)
		{
			string uiName = null;

			if (!string.IsNullOrEmpty(aDataTypeQName))
			{
				foreach (DataTypeEditorCommand cmd in m_dataTypeCmdList)
				{
					// Matches on the stored qualified name together with the current category, so
					// the same name under another category is not found.
					if (m_typeCat == cmd.TypeCategory
						&& aDataTypeQName.Equals(cmd.XmlDataTypeName))
					{
						uiName = cmd.Text;
						break;
					}
				}
			}
			return uiName;
		}

		/// <summary>
		/// Sets the DataType of the Editor by a menu command
		/// </summary>
		public void SetDataTypeFromUI(string aUIName, 
			SchemaDataTypeRenderer.SDTypeCategory aTypeCat)
		{
			// The category is set first because SetValueString leads to lookups that pair the text
			// with this category.
			m_typeCat = aTypeCat;
			SetValueString(aUIName);
		}

		/// <summary>
		/// Default implementation provides handling of common
		/// exceptions
		/// </summary>
		public override bool IsValidInput()
		{
			bool isValid = true;
			try
			{
				// The type-name check runs before the base validation. A StnException from either
				// shows a message and returns false; any other exception propagates.
				IsValidDataTypeName();
				isValid = base.IsValidInput();
			}
			catch (StnException ex)
			{
				ShowInputErrorMessageBox(ex);
				isValid = false;
			}
			return isValid;
		}

		private void IsValidDataTypeName()
		{
			// Empty text passes. Otherwise the text must name an entry of the current category, so
			// a known name under a different category is rejected.
			if (!string.IsNullOrEmpty(EditingControl.Text))
			{
				// check whether the current valString is a valid DataType or not, i.e. 
				// whether a SpecificationDataType ore one from a loaded CompObj 
				// or the type must match the current mode 
				int cmdIdx = GetCmdIndex(EditingControl.Text, m_typeCat);
				if (cmdIdx < 0)
				{
					string errmess = CXResMan.RM.GetString("msgEdSDataTypeUnknownH");
					errmess = string.Format(errmess, EditingControl.Text);

					throw new StnException(
						CXResMan.RM.GetString("msgEdSDataTypeUnknownM"),
						errmess,
						new CXHelpAttribute("hdlgErrEdSDataTypeUnknown"));
				}
			}
		}

		private int GetCmdIndex(string aDataTypeUIName, 
			SchemaDataTypeRenderer.SDTypeCategory aTypeCat)
		{
			// A linear search where the first match wins. Text is compared exactly and
			// case-sensitively, and the result is -1 for empty text or no match.
			int idx = -1;

			if (!string.IsNullOrEmpty(aDataTypeUIName))
			{
				for (int i = 0; i < m_dataTypeCmdList.Count; i++)
				{
					DataTypeEditorCommand cmd = m_dataTypeCmdList[i];
					if (aTypeCat == cmd.TypeCategory 
						&& aDataTypeUIName.Equals(cmd.Text))
					{
						idx = i;
						break;
					}
				}
			}
			return idx;
		}

		/// <summary>
		/// Translates the passed DataType to an editable string
		/// </summary>
		private string TranslateDataType(object aValue)
		{
			string strVal = null;
			if (aValue != null)
			{
				strVal = aValue.ToString();
				// Falls back to the raw name when there is no suitable model or the translation is
				// empty.
				MemberSpecTableModel tMod = TableView.TableModel as MemberSpecTableModel;
				if (tMod != null)
				{
					string transVal = tMod.CurrentComponent.XMLSchema.Translator.GetTranslation(strVal);
					if (!string.IsNullOrEmpty(transVal))
					{
						strVal = transVal;
					}
				}
			}
			return strVal;
		}

		private Image GetDataTypeImage()
		{
			Image dtImg = null;
			string imgName = null;

			// With category None no image name is chosen, so no icon is painted.
			switch (m_typeCat)
			{
				case SchemaDataTypeRenderer.SDTypeCategory.System:
					imgName = "imIcoCX#it#";
					break;

				case SchemaDataTypeRenderer.SDTypeCategory.GSimple:
					imgName = "imIcoSchSimpleType#it#";
					break;

				case SchemaDataTypeRenderer.SDTypeCategory.GComplex:
					imgName = "imIcoSchComplType#it#";
					break;
			}
			if (!string.IsNullOrEmpty(imgName))
			{
				dtImg = CXSystemDesign.GetStandardSizeImage(imgName);
			}
			return dtImg;
		}

		// ========== Overriden Paint Evenhandler ========== 

		/// <summary>
		/// Needs to be overriden to paint data type label.
		/// For compatibility also the current value will be painted.
		/// </summary>
		/// <param name="pe">paintEvent argument</param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);

			Graphics g = pe.Graphics;
			Image dtImg = GetDataTypeImage();
			if (dtImg != null)
			{
				Rectangle clientRect = GetClientRectangle();
				// The division is integer division done before Math.Ceiling. For example, a client
				// height of 21 and an image height of 16 give top + 2.
				int top = clientRect.Top + (int)Math.Ceiling((double)((clientRect.Height - dtImg.Height) / 2));
				// Places the icon 20 px left of the text area, inside the strip reserved by
				// GetClientRectangle.
				Rectangle imgRect = new Rectangle(clientRect.Left - 16 - 4, top,
					dtImg.Width, dtImg.Height);
				g.DrawImage(dtImg, imgRect);
			}
		}

	}
}
