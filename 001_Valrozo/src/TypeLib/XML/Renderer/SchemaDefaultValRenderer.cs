/*
 * Table cell renderer for schema default values: a value is converted to its display form using
 * the schema element currently selected in the table's model, while empty values and those
 * starting with '=' are shown unchanged.
 */
using System;
using System.Windows.Forms;

using Valrozo.CYREZA.Ctls.Table.UI.Renderer;

using Valrozo.TypeLib;
using Valrozo.TypeLib.XML;

using Valrozo.Ctls.Property;

using Valrozo.Model.Schema;
using Valrozo.Exc;
using Valrozo.Main;

namespace Valrozo.TypeLib.XML.Renderer
{
	public class SchemaDefaultValRenderer : DefaultRenderer
	{
		//--------------------------------------------------------------------
		public SchemaDefaultValRenderer(Type aReferredType)
			: base(aReferredType) 
		{
			L_Init();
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
		}
		//--------------------------------------------------------------------
		public override object Clone()
		{
			// A new renderer for the same referred type; CloneContent then fills it from this
			// instance.
			SchemaDefaultValRenderer clone = new SchemaDefaultValRenderer(ReferredType);
			CloneContent(clone);
			return clone;
		}
		//--------------------------------------------------------------------
		public override void L_SetText(object aValue)
		{
			string schemaVal = (string)aValue;
			// aValue must be a string or null, as the cast above throws for any other type.
			if (string.IsNullOrEmpty(schemaVal) || schemaVal[0] == '=') {
				base.L_SetText(aValue);
			}
			else {
				// referComp may be null and is passed on to ConvertSchemaValToUIString as it is.
				SchemaElementReferrerCmp referComp = GetSchemaElementComp();
				XMLValueController valCtl = new XMLValueController();
				string uiVal = valCtl.ConvertSchemaValToUIString(schemaVal, referComp);
				base.L_SetText(uiVal);
			}
		}
		//--------------------------------------------------------------------
		private SchemaElementReferrerCmp GetSchemaElementComp()
		{
			SchemaElementReferrerCmp schemaElemCmp = null;
			// Null unless the table's model is a MemberSpecTableModel whose current component is a
			// SchemaElementReferrerCmp.
			MemberSpecTableModel tblModel = TableView.TableModel as MemberSpecTableModel;
			if (tblModel != null) {
				schemaElemCmp = tblModel.CurrentComponent as SchemaElementReferrerCmp;
			}
			return schemaElemCmp;
		}
		//--------------------------------------------------------------------

	}
}
