using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using Valrozo.Ctls.Property;
using Valrozo.Exc;
using Valrozo.Model.Schema;
using Valrozo.Model.Schema.Info;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.XML;
using Valrozo.TypeLib.XML;

namespace Valrozo.TypeLib.XML.TypeEditor {
  /**
    * <p>Provides a single line editor which validates schema component names in {@link #IsValidInput()}.</p>
    */
  public class CxSchemaNameEditor : DefaultEditor {
    #region Properties
    private SchemaNameType m_schemaNameType;
    #endregion

    #region Constructor section ---------------------------------

    /**
      * <p>Default constructor.</p>
      */
    public CxSchemaNameEditor(System.Type aReferredType, SchemaNameType aSchemaNameType) : 
      base(aReferredType) {
      m_schemaNameType = aSchemaNameType;
      
      L_Init();
    }

    private System.ComponentModel.IContainer components = null;
    
    /// <summary>
    /// The container is created in L_Init, so it is disposed only on the managed path, before the
    /// base releases its own resources.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if(components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }    

    public override void L_Dispose() {
      if (!L_IsDisposed) {
        base.L_Dispose();
      }
    }

    private void L_Init() {
      this.components = new System.ComponentModel.Container();
    }
    #endregion --------------------------------------------------
    
    #region ICxDataInputValidator Member
    /**
      * <p>Checks and returns true if anString is not empty and there is no syntax error. </p>
      * 
      * @return true, if data is complete and correct, otherwise false.
      */
    public override bool IsValidInput() {
      bool isValid = false;
      // The name check only runs after the base validation passes; a failing base check returns
      // false and shows no schema message.
      if (base.IsValidInput()) {
        try {
          // Validation works by exception: any StnException from the check is shown to the user
          // and the input counts as invalid.
          IsValidSchemaName(EditingControl.Text);
          
          isValid = true;
        } 
       catch(StnException stne) {
          ShowInputErrorMessageBox(stne);
       }
      }
      
      return isValid;
    }

    /**
      * <p>Checks if a valid schema component name can be constructed with aSchemaCmpName. The concerning 
      * member of PropertyTable.GROUP_SCHEMA will be used for the check.</p>
      * 
      * @param aSchemaCmpName A schema component name, for e.g. element name, attribute name...
      */
    private void IsValidSchemaName(String aSchemaCmpName) {
      // Without a table view, a spec table model, or a current GenSchemaCmp, no check runs and any
      // non-empty text passes as valid.
      if (TableView != null) {
        // Only a MemberSpecTableModel carries the component whose context the name is checked
        // against.
        Ctls.Property.MemberSpecTableModel specTabModel = TableView.TableModel as Ctls.Property.MemberSpecTableModel;
        if (specTabModel != null && specTabModel.CurrentComponent != null) {
          GenSchemaCmp schemaCmp = specTabModel.CurrentComponent as GenSchemaCmp;
          if (schemaCmp != null) {
            // Each name type is checked against its own rule; an enum value not listed here is
            // never checked.
            switch (m_schemaNameType) {
              case SchemaNameType.Element:
                // Element names are checked by a call that raises its own StnException, while
                // attribute names use a boolean check and the exception is built here.
                Model.Schema.Info.QueryUtil.CheckForElementName(aSchemaCmpName, schemaCmp);
              break;
              case SchemaNameType.Attribute:
                if (!Model.Schema.Info.QueryUtil.HasValidAttributeName(aSchemaCmpName, schemaCmp)) {
                  throw new StnException(CXResMan.RM.GetString("msgEdAttNameInvalidNameM"), 
                                         CXResMan.RM.GetString("msgEdAttNameInvalidNameH"),
                                         new CXHelpAttribute("hdlgErrEdAttNameInvalid")
                                         ); 
                }
              break;
              case SchemaNameType.ElementGroup:
              case SchemaNameType.AttributeGroup:
              case SchemaNameType.SimpleType:
              case SchemaNameType.ComplexType:
                // Groups, simple types and complex types are global components, so they share the
                // global-name check.
                Model.Schema.Info.QueryUtil.CheckForValidGlobalSchemaCompName(aSchemaCmpName, schemaCmp);
              break;
            }
          }
        }
      }
    }
    #endregion
  }
}
