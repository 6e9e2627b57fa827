/*
 * Edits an element's display format string in a table cell. The drop-down button opens a menu form
 * built from a command tree. Its two insert groups are filled on demand with one command per
 * attribute or sub-element name of the schema component shown in the table, and picking one
 * splices a value segment into the text box at the caret. Another command opens a translation
 * dialog and stores the chosen ID. When editing ends, the text is validated first, and any syntax
 * or schema error throws before the cell value is returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.Menu;

using Valrozo.Main;
using Valrozo.Model.Globalization;
using Valrozo.Dialog.TranslEditor;

using Valrozo.TypeLib.XML.Renderer;
using Valrozo.TypeLib.XML.Format;
using MemberSpec = Valrozo.Ctls.Property.MemberSpecTableModel;
using SchemaFile = Valrozo.Model.SchemaFile;
using GenSchemaCmp = Valrozo.Model.Schema.GenSchemaCmp;



namespace Valrozo.TypeLib.XML.TypeEditor
{
    /// <summary>
    /// TypeEditor for format string of elements.
    /// </summary>
    public class CxElementFormatEditor : DefaultEditor, ICXSubCommandProvider
    {
        /// <summary>
        /// m_mainCmdGrp is the root of the drop-down menu. The attribute and element groups are
        /// kept so GetSubCommands can recognize them by reference, and all three are released in
        /// L_Dispose.
        /// </summary>
        private CXCommandGroup m_mainCmdGrp, m_attributeCmdGrp, m_elementCmdGrp;



        //--- ctor ---

        //
        //  CxElementFormatEditor CONSTRUCTOR
        //

        /// <summary>
        /// Constructor.
        /// </summary>
        public CxElementFormatEditor(Type aReferredType): base(aReferredType)
        {
            //
            //  Intialize COMPONENTS
            //
            L_Init();
        }
        
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) 
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        
        /// <summary>
        /// Disposes all unmanaged resources.
        /// </summary>
        public override void L_Dispose()
        {
            // The guard keeps a second call from disposing the groups or the base again.
            if (!L_IsDisposed)
            {
            // Each group is disposed and its field set to null before base.L_Dispose runs last.
            if (m_elementCmdGrp != null)
            {
                m_elementCmdGrp.L_Dispose();
                m_elementCmdGrp = null;
            }
            if (m_attributeCmdGrp != null)
            {
                m_attributeCmdGrp.L_Dispose();
                m_attributeCmdGrp = null;
            }
            if (m_mainCmdGrp != null)
            {
                m_mainCmdGrp.L_Dispose();
                m_mainCmdGrp = null;
            }

            base.L_Dispose();
            }
        }



        /// <summary>
        /// *INTERNAL*
        /// Initializes the properties of the dialog.
        /// </summary>
        private void L_Init()
        {
            components = new System.ComponentModel.Container();

            //CMDs
            m_mainCmdGrp = new CXCommandGroup("mainGrp", false, false);
            // This group is not stored in a field and is reachable only through m_mainCmdGrp once
            // it is added below.
            CXCommandGroup insertCmdGrp = new CXCommandGroup("cmpGrp", false, false);

            // Unlike the other groups, the attribute and element groups get true as the second
            // argument and this editor as SubCmdProvider, so their entries come from
            // GetSubCommands instead of being added here.
            m_attributeCmdGrp = new CXCommandGroup("attGrp", true, false);
            m_attributeCmdGrp.Text = CXResMan.RM.GetString("cmdFmtElFmtEditInsAtt");
            m_attributeCmdGrp.SubCmdProvider = this;
            insertCmdGrp.add(m_attributeCmdGrp);

            m_elementCmdGrp = new CXCommandGroup("elGrp", true, false);
            m_elementCmdGrp.Text = CXResMan.RM.GetString("cmdFmtElFmtEditInsEl");
            m_elementCmdGrp.SubCmdProvider = this;
            insertCmdGrp.add(m_elementCmdGrp);

            m_mainCmdGrp.add(insertCmdGrp);
            m_mainCmdGrp.add(new ChooseDictEntryCmd(this));
        }
        #endregion


        /// <summary>
        /// Gets the sub cmds for the ctx menus and tool menu.
        /// </summary>
        public CXCommandGroup GetSubCommands(CXCommandGroup aCmdGrp)
        {
            // The old content is disposed first, and a fresh group is returned. Any group other
            // than the two insert groups gets an empty result.
            aCmdGrp.DisposeContent();
            CXCommandGroup resultGrp = new CXCommandGroup("nameGrp", false, false);

            if (aCmdGrp == m_attributeCmdGrp)
            {
                GetInsertValueSegmentCmds(resultGrp, DisplayCompType.Attribute);
            }
            else if (aCmdGrp == m_elementCmdGrp)
            {
                GetInsertValueSegmentCmds(resultGrp, DisplayCompType.Element);
            }

            return resultGrp;
        }



        private void GetInsertValueSegmentCmds(CXCommandGroup aTargetCmdGrp, DisplayCompType aDisplayCompType)
        {
            // Names are read again on every call, so the menu follows the component currently
            // shown in the table.
            List<string> allNames = GetAllSchemaCompsNames(aDisplayCompType);
            foreach (string name in allNames)
            {
                // One insert command is added per name, in list order, so duplicate names give
                // duplicate menu entries.
                aTargetCmdGrp.add(new InsertValueSegmentCmd(name, aDisplayCompType, this));
            }
        }



        /// <summary>
        /// Inserts a value segment into the editing control.
        /// </summary>
        public void InsertValueSegment(string aName, DisplayCompType aCompType)
        {
            // Any selection is replaced by the segment. For example, with text "abcd",
            // SelectionStart 1 and SelectionLength 2, "bc" is removed, the segment goes after "a",
            // and the caret moves to 1 plus the segment length.
            string segment = ElementDisplayBuilder.GetValueSegment(aCompType, aName);
            TextBox tc = L_TextControl;

            int selPos = tc.SelectionStart;
            int selLength = tc.SelectionLength;
            string temp = tc.Text;
            if (selLength > 0)
            {
                // Removing first keeps selPos a valid index for Insert, because it never exceeds
                // the shortened text length.
                temp = temp.Remove(selPos, selLength);
            }
            tc.Text = temp.Insert(selPos, segment);
            tc.SelectionStart = selPos + segment.Length;
        }



        /// <summary>
        /// ManualStopping is true only while the modal dialog is open. The dialog starts at the ID
        /// currently typed, and on OK that ID becomes both the stored value and the visible text.
        /// </summary>
        public void ShowDictEntryDialog()
        {
            ManualStopping = true;
            DlgTranslation dlgTrans = new DlgTranslation(CxTranslEditor.TranslTableModel);
            dlgTrans.CurrentTranslID = EditingControl.Text;
            DialogResult res = dlgTrans.ShowDialog(CXWinApplication.CurrentApplication.StartWindow);
            ManualStopping = false;
            if (res == DialogResult.OK)
            {
                string id = dlgTrans.CurrentTranslID;
                SetValueString(id);
                EditingControl.Text = id;
            }
            // The dialog is released whether it was confirmed or cancelled.
            dlgTrans.L_Dispose();
            dlgTrans.Dispose();
        }



        /// <summary>
        /// Gets the dropdown subform.
        /// </summary>
        protected override CXSubForm GetDropDownSubForm()
        {
            // The wait cursor shows while the menu form is built, and finally restores it even if
            // construction throws.
            Form mainForm = CXWinApplication.CurrentApplication.StartWindow;
            mainForm.Cursor = Cursors.WaitCursor;
            CXMenuForm menuForm = null;
            try
            {
                menuForm = new CXMenuForm();
                menuForm.OnlyHideForm = true;
                // The menu is driven by the root group, so the insert sub-groups and the
                // dictionary command appear in it.
                menuForm.CmdGroup = m_mainCmdGrp;
            }
            finally
            {
                mainForm.Cursor = Cursors.Default;
            }
            return menuForm;
        }



        /// <summary>
        /// Retrieves the EditButtonType. (Normally it is Normal.)
        /// </summary>
        protected override EditButtonType GetButtonType()
        {
            // The combo button type gives the cell the drop-down that GetDropDownSubForm fills.
            return EditButtonType.Combo;
        }



        /// <summary>
        /// Gets the cell value after the editing stopped.
        /// </summary>
        protected override object InnerGetCellValue()
        {
            //--- checks ---
            string format = EditingControl.Text;
            // isDictProblem stays true only when the text is neither a base dictionary key nor has
            // translations. Only then is the raw text itself checked as a format. For example, a
            // key with a base entry and two translations gives three checks, each message prefixed
            // with its source, and the key text itself is not parsed.
            bool isDictProblem = true;
            string errPreMsg = CXResMan.RM.GetString("msgErrFmtElDispBldDict");
            
            //check base entry
            DictEntry dictEntry = ProjHandler.Inst.ProjectGlobalizer.BaseDictionary.GetDictEntry(format);
            
            if (dictEntry != null)
            {
                isDictProblem = false;
                string stn = CXResMan.RM.GetString("msgErrFmtElDispBldDictStn");
                string errAddMsg = string.Format(errPreMsg, stn);
                CheckFormat(dictEntry.Value, errAddMsg);
            }
            //check all translation entries
            List<DictEntry> transList = ProjHandler.Inst.ProjectGlobalizer.GetAllTranslations(format);
            // Each translation's message names its culture, so a failure points to the dictionary
            // file that holds the bad format.
            if(transList.Count > 0)
            {
                isDictProblem = false;
                foreach (DictEntry trans in transList)
                {
                    string errAddMsg = string.Format(errPreMsg, trans.DictFile.CultureFullName);
                    CheckFormat(trans.Value, errAddMsg);
                }
            }

            //actual check
            if(isDictProblem) CheckFormat(format, null);
            // This is reached only when no check threw, so a bad format blocks the cell value.
            return base.InnerGetCellValue();
        }



        private void CheckFormat(string aFormat, string anAddErrInfo)
        {
            // A null or empty format passes without any check.
            if (!String.IsNullOrEmpty(aFormat))
            {
                //1. check current syntax
                string errMsg = null;

                ElementDisplayBuilder builder = new ElementDisplayBuilder();
                builder.AnalyzeFormatString(aFormat);
                // Syntax errors take precedence, and schema validation runs only when the syntax
                // is clean.
                if (builder.HasErrors)
                {
                    errMsg = builder.GetErrMsg(false);
                }

                //2. check against schema
                if (errMsg == null)
                {
                    try
                    {
                        List<string> attrList = GetAllSchemaCompsNames(DisplayCompType.Attribute);
                        List<string> subElList = GetAllSchemaCompsNames(DisplayCompType.Element);
                        // Validate reports a mismatch with the schema names by throwing
                        // FormatValidationException, whose message becomes the error text.
                        builder.Validate(attrList, subElList);
                    }
                    catch (FormatValidationException e)
                    {
                        errMsg = e.Message;
                    }
                }

                // The builder is released before the error is raised.
                builder.L_Dispose();

                if (errMsg != null)
                {
                    // The context, such as the culture name, is placed above the detail with a
                    // blank line between them.
                    if (anAddErrInfo != null) errMsg = anAddErrInfo + "\n\n" + errMsg;
                    throw new Valrozo.Exc.StnException(CXResMan.RM.GetString("msgErrElDispBldCheck"), errMsg, (ICXHelpTopic)null);
                }
            }
        }
 
        
        
        //queries
        private List<string> GetAllSchemaCompsNames(DisplayCompType compType)
        {
            //get using schema from project
            List<string> result = new List<string>();
            
            // An empty list comes back if the table model is not a MemberSpec, the current
            // component is not a GenSchemaCmp, or its schema is not a SchemaFile.
            MemberSpec tModel = TableView.TableModel as MemberSpec;
            if (tModel != null)
            {
                GenSchemaCmp cmp = tModel.CurrentComponent as GenSchemaCmp;
                if (cmp != null)
                {
                    SchemaFile schema = cmp.GetSchemaComponent() as SchemaFile;
                    if (schema != null)
                    {
                        List<GenSchemaCmp> comps = null;
                        if (compType == DisplayCompType.Attribute)
                        {
                            // Every value other than Attribute falls through to the sub-element
                            // query.
                            comps = schema.GetAllAttributeSchemaComponents(cmp);
                        }
                        else
                        {
                            comps = schema.GetAllSubElementsSchemaComponents(cmp, true);
                        }

                        foreach (GenSchemaCmp comp in comps)
                        {
                            // The DisplayName strings here feed both the insert menu and
                            // validation, so a segment inserted from the menu passes the schema
                            // check.
                            result.Add(comp.DisplayName);
                        }
                        // The returned list is emptied after its names are copied into result.
                        comps.Clear();
                    }
                }
            }
            return result;
        }
    }
}
