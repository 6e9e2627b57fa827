/*
 * Pairs a System.Xml.Schema type with the XMLSchema it belongs to and keeps the attribute member
 * specs that XMLSchema builds for it. The specs are built at construction and rebuilt by
 * RefreshProps, which disposes the old collection first.
 */
using Valrozo.CYREZA;
using System.Xml.Schema;
using System.Windows.Forms;
using Valrozo.Main;
using Valrozo.CYREZA.Dialog;
using Valrozo.Model;
using System.Resources;

namespace Valrozo.TypeLib.XML
{
  public class XMLSchemaType
  {
    #region INSTANCE MEMBERS
    private XmlSchemaType xSchemaType;
    private XMLSchema xmlSchema;
    private MemberSpecCollection publicProps;
    #endregion INSTANCE MEMBERS

    #region INSTANCE EVENTS
    #endregion

    #region INSTANCE METHODS
    public XMLSchemaType(XmlSchemaType aSchemaType, XMLSchema anXMLSchema)
    {
      xSchemaType = aSchemaType;
      xmlSchema = anXMLSchema;
      L_Init();
    }
    internal void L_Dispose()
    {
      // The schema reference doubles as a disposed flag, so a second call does nothing.
      if (xmlSchema != null) {
        xmlSchema = null;
        xSchemaType = null;
        if (publicProps != null)
          publicProps.L_Dispose();
      }
    }

    private void L_Init()
    {
      InitProps();
    }

    /// <summary>
    /// Refreshes the MemberSpecs collection of this SchemaType.
    /// </summary>
    /// <remarks>
    /// Needed after changes to the XsElement instances that define this SchemaType.
    /// </remarks>
    internal void RefreshProps()
    {
      // Needs a live instance: after L_Dispose the schema is null, and InitProps would throw.
      publicProps.L_Dispose();
      InitProps();
    }

    private void InitProps()
    {
      publicProps = xmlSchema.getSchemaTypeAttributeMemSpecs(xSchemaType);
    }

    public XmlSchemaType XmlSchemaType
    {
      get
      {
        return xSchemaType;
      }
    }

    internal MemberSpecCollection AttributeMemSpecs
    {
      get
      {
        return publicProps;
      }
    }
    #endregion INSTANCE METHODS
  }
}
