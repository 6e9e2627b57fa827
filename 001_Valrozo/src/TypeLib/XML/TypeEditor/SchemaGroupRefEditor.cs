/*
 * Edits a reference to a named global schema group in a table cell. The GroupType given at
 * construction decides whether attribute groups or element groups are used. When editing starts,
 * the base editor calls SetVarListCmds, which fills the command list with the display names of the
 * matching groups from the current component's schema file. On input, the base list check runs
 * first and then a QueryUtil check for the group type; a group-specific exception is raised when
 * the name is not in the list. Cell values carry a prefix that InnerGetCellValue adds and
 * SetCellValue strips before the name is shown.
 */
using System;
using System.Collections.Generic;
using Valrozo.Ctls.Property;
using Valrozo.Exc;
using Valrozo.Model;
using Valrozo.Model.Schema;
using Valrozo.Model.Schema.Info;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Ctls.Table.UI;

namespace Valrozo.TypeLib.XML.TypeEditor {
   public class SchemaGroupRefEditor : VarCmdListEditor {
      public enum GroupType {
         Element,
         Attribute
      }

      /// <summary>
      /// Decides, in every override below, whether attribute groups or element groups are listed,
      /// checked and reported.
      /// </summary>
      private GroupType m_grpType;
      private System.ComponentModel.IContainer components = null;

      public SchemaGroupRefEditor(Type aReferredType, GroupType aGrpType) : base(aReferredType) {
         // Stored before L_Init and before any override can read it.
         m_grpType = aGrpType;
         L_Init();
      }

      protected override void Dispose(bool disposing) {
         if (disposing) {
            if (components != null) {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }

      public override void L_Dispose() {
         if (!L_IsDisposed) {
            base.L_Dispose();
         }
      }

      private void L_Init() {
         components = new System.ComponentModel.Container();
      }

      protected override void SetVarListCmds(CXTableView aTableView) {
         // Each cast can fail; on any null the list stays empty and the base editor adds its
         // placeholder entry instead.
         MemberSpecTableModel memberTableModel = aTableView.TableModel as MemberSpecTableModel;
         if (memberTableModel != null) {
            GenSchemaCmp schemaCmp =  memberTableModel.CurrentComponent as GenSchemaCmp;
            if (schemaCmp != null) {
               SchemaFile schemaFile = schemaCmp.GetSchemaComponent() as SchemaFile;
               if (schemaFile != null) {
                  List<GenSchemaCmp> schemaCmpList = null;
                  if (m_grpType == GroupType.Attribute) {
                     schemaCmpList = schemaFile.GetAllNamedGlobalSchemaComponents(
                        SchemaCmpType.AttributeGroup);
                  } else {
                     schemaCmpList = schemaFile.GetAllNamedGlobalSchemaComponents(
                        SchemaCmpType.ElementGroup);
                  }
                  // Adds one command per group, labelled with its display name; the base editor
                  // matches typed text against these labels exactly.
                  foreach (GenSchemaCmp cmp in schemaCmpList) {
                     VarListCmdGrp.add(new DefaultEditorCommand(this, cmp.DisplayName));
                  }
               }
            }
         }
      }

      /// <summary>
      /// Builds the error for a name not found in the list: the long message is the resource text
      /// formatted with the current cell text, and the help topic differs by group type.
      /// </summary>
      protected override StnException GetListEntryNotFoundExc() {
         StnException exc = null;
         String longMsg;
         if (m_grpType == GroupType.Attribute) {
            longMsg = CXResMan.RM.GetString("msgEdGlbAttGrpUnknownH");
            longMsg = String.Format(longMsg, EditingControl.Text);
            exc = new StnException(CXResMan.RM.GetString("msgEdGlbAttGrpUnknownM"), longMsg,
                                    new CXHelpAttribute("hdlgErrEdGlbAttGrpUnknown"));
         } else {
            longMsg = CXResMan.RM.GetString("msgEdGlbElmGrpUnknownH");
            longMsg = String.Format(longMsg, EditingControl.Text);
            exc = new StnException(CXResMan.RM.GetString("msgEdGlbElmGrpUnknownM"), longMsg,
                                    new CXHelpAttribute("hdlgErrEdGlbElGrpUnknown"));
         }
         return exc;
      }

      protected override void IsValidListEntry() {
         // The base check throws if non-empty text matches no list entry, so the QueryUtil checks
         // below run only for names that are in the list.
         base.IsValidListEntry();
         String grpStrValue = EditingControl.Text;
         if (!String.IsNullOrEmpty(grpStrValue)) {
            MemberSpecTableModel memberTableModel = TableView.TableModel as MemberSpecTableModel;
            if (memberTableModel != null) {
               GenSchemaCmp schemaCmp =  memberTableModel.CurrentComponent as GenSchemaCmp;
               if (schemaCmp != null) {
                  if (m_grpType == GroupType.Attribute) {
                     QueryUtil.CheckForAttributeGroupRefName(grpStrValue, schemaCmp);
                  } else {
                     QueryUtil.CheckForElementGroupRefName(grpStrValue, schemaCmp);
                  }
               }
            }
         }
      }

      protected override Object InnerGetCellValue() {
         Object val = base.InnerGetCellValue();
         String strValue = val as String;
         if (!String.IsNullOrEmpty(strValue)) {
            // For example, text "MyGrp" is returned as "ldsc:MyGrp"; null or empty values pass
            // through unchanged.
            val = "ldsc" + ":" + strValue;
         }
         return val;
      }

      protected override void SetCellValue(Object aValue) {
         // Empty, null or non-string values go to the base implementation.
         String strValue = aValue as String;
         if (!String.IsNullOrEmpty(strValue)) {
            // Everything up to and including the first colon is dropped, so "ldsc:MyGrp" shows
            // "MyGrp" and "a:b:c" shows "b:c"; text without a colon is shown as is.
            Int32 index = strValue.IndexOf(':');
            if (index >= 0) {
               strValue = strValue.Substring(index+1);
            }
            SetTextWithoutAutoFill(strValue);
         } else base.SetCellValue(aValue);
      }
   }
}
