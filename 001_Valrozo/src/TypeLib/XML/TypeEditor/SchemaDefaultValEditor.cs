/*
 * Edits the default value of a schema element in a member table cell, converting between the
 * stored schema form and the text shown to the user. Values that are empty or begin with '=' are
 * treated as expressions and pass through unconverted. Other values are converted by an
 * XMLValueController, using the schema element component that is current in the table model. On
 * reading back, text that is not an expression is converted to schema form, and the result is
 * validated against the element's type attribute. Each failure surfaces as a StnException with a
 * localized message and the XML error as its explanation.
 */
using System.ComponentModel;

using Valrozo.TypeLib.XML;
using Valrozo.Model;
using Valrozo.Model.Schema;
using Valrozo.Ctls.Property;
using Valrozo.Exc;
using Valrozo.TypeLib.XML.Exc;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA;

namespace Valrozo.TypeLib.XML.TypeEditor
{
    public class SchemaDefaultValEditor : DefaultEditor
	{
        #region Declarations

        private System.ComponentModel.IContainer components = null;

        #endregion // Declarations

        #region Lifecycle

        public SchemaDefaultValEditor(System.Type aReferredType)
            : base (aReferredType)
        {
            L_Init();
        }

        protected override void Dispose(bool disposing) 
        {
            // Releases the container created in L_Init before base disposal.
            if (disposing) 
                {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        public override void L_Dispose()
        {
            // Keeps base disposal from running a second time.
            if (!L_IsDisposed)
            {
                base.L_Dispose();
            }
        }

        private void L_Init()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion // Lifecycle

        public override void SetSchemaObject(
            XMLSchemaObjectInfo aSchemaObjectInfo, bool onlyRendering)
        {
            base.SetSchemaObject(aSchemaObjectInfo, onlyRendering);
        }

        /// <summary>
        /// Sets the cell data to the passed value. The UI representation is created
        /// by the editing control owned.
        /// </summary>
        /// <param name="aValue">The value the cell data is to set to.</param>
        protected override void SetCellValue(object aValue)
        {
            // A value that is not a string makes this cast throw.
            string aValString = (string) aValue;
            // IsNullOrEmpty is checked first, so reading the first character is safe.
            if (string.IsNullOrEmpty(aValString) || aValString[0] == '=')
            {
                // - is empty or
                // - contains an expr
                base.SetCellValue(aValue);
            }
            else
            {
                SchemaElementReferrerCmp component = GetSchemaElementComp();
                XMLValueController ctrl = new XMLValueController();
                string valueString =
                    ctrl.ConvertSchemaValToUIString(aValString, component);
                // The converted text goes straight into the editing control rather than through
                // the base setter.
                this.EditingControl.Text = valueString;
            }
        }

        public override void L_Prepare(
            Valrozo.CYREZA.Ctls.Table.UI.CXTableView aTableView,
            int aRowIndex, 
            int aColumnIndex, 
            Valrozo.CYREZA.Ctls.Table.UI.Editor.CXEditingStartArgument aStartArg)
        {
            base.L_Prepare(aTableView, aRowIndex, aColumnIndex, aStartArg);
        }

        protected override object InnerGetCellValue()
        {
            string editStr = EditingControl.Text;
            // Null or empty text is returned unchanged and is not validated.
            if (!string.IsNullOrEmpty(editStr))
            {
                SchemaElementReferrerCmp schemaElemComp = GetSchemaElementComp();
                XMLValueController ctrl = new XMLValueController();
                // Expressions skip conversion but still reach the type validation below.
                if (editStr[0] != '=')
                {
                    // Do not try to convert an expriession!
                    try
                    {
                        editStr = ctrl.ConvertUIStringToSchemaVal(editStr, schemaElemComp);
                    }
                    catch (XmlValidationException xexc)
                    {
                        throw new StnException(
                            CXResMan.RM.GetString("msgErrValueDefaultValInvalid"),
                            xexc.Message, null);
                    }
                }
                // Validate the default value acc. to type
                try
                {
                    // The element's type attribute decides which default values are valid.
                    string xStnTypeString = schemaElemComp.getXmlAttributeValue("type");
                    ctrl.ValidateDefaultValueDef(editStr, xStnTypeString, schemaElemComp);
                }
                catch (XmlValidationException xexc)
                {
                    throw new StnException(
                        CXResMan.RM.GetString("msgErrValueDefaultValInvalid"),
                        xexc.Message, null);
                }
            }
            return editStr;
        }

        private SchemaElementReferrerCmp GetSchemaElementComp()
        {
            // Null when the table model is not a MemberSpecTableModel or its current component is
            // not a SchemaElementReferrerCmp.
            SchemaElementReferrerCmp schemaElemComp = null;
            MemberSpecTableModel memSpecModel =
                this.TableView.TableModel as MemberSpecTableModel;
            if (memSpecModel != null)
            {
                schemaElemComp =
                    memSpecModel.CurrentComponent as SchemaElementReferrerCmp;
            }
            return schemaElemComp;
        }

        private void GetBaseType()
        {
            MemberSpecTableModel memSpecModel =
                    this.TableView.TableModel as MemberSpecTableModel;
            if (memSpecModel != null)
            {
                GenSchemaCmp genSchemaCmp =
                    memSpecModel.CurrentComponent as GenSchemaCmp;
                if (genSchemaCmp != null)
                {
                    SchemaFile schemaFile =
                        genSchemaCmp.GetSchemaComponent() as SchemaFile;
                    if (schemaFile != null)
                    {
                    }
                }
            }
        }
	}
}
