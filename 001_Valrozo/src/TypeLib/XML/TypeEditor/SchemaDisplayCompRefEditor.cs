/*
 * An editor whose drop-down list offers the display names of either the attributes or the
 * sub-elements of the schema component being edited, as chosen by the DisplayCompType passed to
 * the constructor. SetVarListCmds walks from the table model to its current component and then to
 * that component's schema file, adding one command per component found. When the entered text
 * matches no entry, GetListEntryNotFoundExc builds an error with a localized message, a header
 * naming the text and a help topic, again split by attribute or element. The components container
 * made in L_Init is disposed together with the editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Schema;

using Valrozo.CYREZA;
using Valrozo.Exc;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA.Help;
using Valrozo.Ctls.Property;
using Valrozo.Model.Schema;
using Valrozo.Model;

namespace Valrozo.TypeLib.XML.TypeEditor {
    /// <summary>
    /// Editor for SchemaDisplayComponent references
    /// </summary>
    public class SchemaDisplayCompRefEditor : VarCmdListEditor {
        /// <summary>
        /// Create a new editor for references to attributes or elements.
        /// </summary>
        /// <param name="aReferredType">
        /// The type being edited.
        /// </param>
        /// <param name="aDisplayCompType">
        /// The kind of components offered in the list.
        /// </param>
        public SchemaDisplayCompRefEditor(Type aReferredType, DisplayCompType aDisplayCompType) :
        //init
            base(aReferredType) {
            // This is stored before L_Init and kept for the editor's lifetime; both list filling
            // and the not-found error branch on it.
            m_displayCompType = aDisplayCompType;

            L_Init();
        } //SchemaDisplayCompRefEditor


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing) {
                if(components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        } //Dispose

        /// <summary>
        /// The dispose method
        /// </summary>
        public override void L_Dispose() {
            if(!L_IsDisposed) {
                //base call
                base.L_Dispose();
            }
        } //L_Dispose

        private void L_Init() {
            // Required designer variable.
            components = new System.ComponentModel.Container();
        } //L_Init

        /// <summary>
        /// Every cast is checked. If the model is not a MemberSpecTableModel, the current component
        /// is not a GenSchemaCmp, or its schema component is not a SchemaFile, nothing is added.
        /// </summary>
        protected override void SetVarListCmds(CXTableView aTableView) {
            MemberSpecTableModel tblModel =
                aTableView.TableModel as MemberSpecTableModel;

            if(tblModel != null) {
                GenSchemaCmp genSchCmp =
                    tblModel.CurrentComponent as GenSchemaCmp;
                if(genSchCmp != null) {
                    SchemaFile schFile =
                        genSchCmp.GetSchemaComponent() as SchemaFile;
                    if(schFile != null) {
                        List<GenSchemaCmp> cmpList = null;
                        // Any value other than Attribute takes the sub-element branch, not just an
                        // element type.
                        if(m_displayCompType == DisplayCompType.Attribute) {
                            cmpList =
                                schFile.GetAllAttributeSchemaComponents(
                                    genSchCmp);
                        } else {
                            cmpList =
                                schFile.GetAllSubElementsSchemaComponents(
                                    genSchCmp, true);
                        }
                        // Adds one DefaultEditorCommand per component, in the order the schema
                        // file returned them, each built from the component's DisplayName.
                        foreach(GenSchemaCmp iterCmp in cmpList) {
                            VarListCmdGrp.add(
                                new DefaultEditorCommand(this,
                                    iterCmp.DisplayName));
                        }
                    }
                }
            }
        }

        protected override StnException GetListEntryNotFoundExc() {
            StnException excToReturn;
            if(m_displayCompType == DisplayCompType.Attribute) {
                string msgHeader =
                    CXResMan.RM.GetString("msgEdAttUnknownH");
                // The resource header is a format string whose placeholder is filled with the
                // editing control's current text; for example, typing "foo" puts "foo" into the
                // header.
                msgHeader =
                    string.Format(msgHeader, EditingControl.Text);
                excToReturn = new StnException(
                    CXResMan.RM.GetString("msgEdAttUnknownM"),
                    msgHeader,
                    new CXHelpAttribute(
                        "hdlgErrEdAttUnknown"));
            } else {
                string msgHeader =
                    CXResMan.RM.GetString("msgEdElmUnknownH");
                msgHeader =
                    string.Format(msgHeader, EditingControl.Text);
                excToReturn = new StnException(
                    CXResMan.RM.GetString("msgEdElmUnknownM"),
                    msgHeader,
                    new CXHelpAttribute(
                        "hdlgErrEdElUnknown"));
            }
            return excToReturn;
        } //GetListEntryNotFoundExc

        private DisplayCompType m_displayCompType;
        /// <summary>
        /// Created in L_Init and disposed in Dispose(true) before the base dispose runs.
        /// </summary>
        private IContainer components = null;
    } //SchemaDisplayCompRefEditor
}
