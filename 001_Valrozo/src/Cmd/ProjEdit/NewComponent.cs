/*
 * Command that adds a component, built from an XML schema element, to the project through
 * ProjHandler. The constructor looks up the element's type dictionary in the schema to get the
 * command's display text and image. Callers set TargetComponent, InsertPos and IsReplaceCmd before
 * running it. perform creates and inserts in one step, while performCreate followed by
 * performInsert splits the two. In either case the resulting component is kept in NewGenComponent.
 */
using System.Xml.Schema;

using Valrozo.Model;
using Valrozo.Main;
using Valrozo.Cmd;
using Valrozo.TypeLib.XML;

namespace Valrozo.Cmd.ProjEdit {
  public class NewComponent:ProjHndlCmd {
    
    private XmlSchemaElement    m_xmlSchemaElement;
    private XMLSchema           m_xmlSchema;
    
    private Component           m_targetComp;
    private Component           m_newComp;
    private int                 m_insertPos;
    
    private bool                m_isReplCmd = false;
    
    public NewComponent(ProjHandler projHndl, XmlSchemaElement anXmlSchemaElement, XMLSchema anXMLSchema) : base(projHndl) {
      
      m_xmlSchemaElement = anXmlSchemaElement;
      m_xmlSchema        = anXMLSchema;
      
      L_Init();
    }
    public override void L_Dispose() {
      if(!L_IsDisposed) {
        
        m_xmlSchema        = null;
        m_xmlSchemaElement = null;        
        
        base.L_Dispose();
      }
    }

    private void L_Init() {
      m_isReplCmd = false;

      // When the schema has no type dictionary for the element, the command keeps only its name
      // and gets no text or image.
      XMLTypeDict xmlTypeDict = m_xmlSchema.GetXMLElementTypeDict(m_xmlSchemaElement);

      Name = "cmdNewCmp";

      if (xmlTypeDict != null) {
        Text = xmlTypeDict.ElementSpec.DisplayName;
        ImageName = xmlTypeDict.ImageName;
      }
    }    
    public XmlSchemaElement SchemaElement {
      get {
        return m_xmlSchemaElement;
      }
    }
    public Component TargetComponent {
      get {
        return m_targetComp;
      }
      set {
        m_targetComp = value;
      }
    }
    public Component NewGenComponent {
      get {
        return m_newComp;
      }
    }
    
    public int InsertPos {
      get {
        return m_insertPos;
      }
      set {
        m_insertPos = value;
      }
    }
    
    
    public bool IsReplaceCmd {
      get {
        return m_isReplCmd;
      }
      set {
        m_isReplCmd = value;
      }
    }
    
    public override void perform() {

      // Overwrites m_newComp with what ProjHandler returns, so NewGenComponent reflects the last
      // call made.
      m_newComp = ProjHandler.CreateAndInsertNewComponent(m_xmlSchemaElement, m_xmlSchema, m_targetComp, m_insertPos, m_isReplCmd);
    }
    
    public void performCreate() {
      m_newComp = ProjHandler.CreateNewComponent(m_xmlSchemaElement, m_xmlSchema, m_targetComp);
    }

    public void performInsert() {
      // Without an earlier performCreate that produced a component, this does nothing and
      // m_newComp stays null.
      if (m_newComp != null) {
        m_newComp = ProjHandler.InsertNewComponent(m_newComp, m_targetComp, m_insertPos, m_isReplCmd);
      }
    }

  }
}
