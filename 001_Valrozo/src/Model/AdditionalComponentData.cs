using System;
using System.Text;
//  namespaces STN propios
using Valrozo.Exc;
//  namespaces XML
using System.Xml;
namespace Valrozo.Model
{
/// <summary>
/// Un objeto que contiene información adicional relativa a un Component
/// </summary>
    public class AdditionalComponentData
    {
        /// <summary>
        /// Every marked comment value starts with this prefix, trailing space included. NewCompData
        /// rejects comments without it, and ParseContent strips exactly its length.
        /// </summary>
        private const string STN_COMMENT_ID = "CXinternal ";    // marca de comments (todos menos saltos de linea) que son utilizados por el sistema de asignación de formato y funcionalidad
        private const char STN_ITEM_SEP = ';';   // Separador entre pares value:name (tag)
        private const char STN_NAMEVALUE_SEP = ':';  // Separador entre nombre y valor 
        private const string STN_CID_NAME = "cid";  // identificador "cid" del nodo

//====  Propiedades

//==  Privadas

        private XmlComment m_commentNode;       // CommentNode asociado

        /// <summary>
        /// Set directly by ParseContent without rewriting the comment; only the CompID setter
        /// writes back to the XML.
        /// </summary>
        private long m_id;                      // ComponentID (cid en el comentario asociado)

//====  Propiedades

//==  Internas

/// <summary>
/// Identificador único del componente como referencia en Xml
/// </summary>
        internal long CompID
        {
            get { return m_id; }
            set 
            { 
                // The comment is rewritten only on a real change, so setting the same ID leaves
                // the node untouched.
                if (m_id != value) 
                {
                    m_id = value;
                    SyncCompIDInXmlNode();  // lo añade al XmlComment asociado
                }
            }
        }

/// <summary>
/// Obtiene el XmlComment
/// </summary>
        internal XmlComment CommentNode 
        {
            get { return (m_commentNode); }
        }

//****
//****
//**  FIN de Propiedades
//******************************************************************


//************************************************
//**
//**  Constructores
//**

/// <summary>
/// Constructor, si no se le pasa un aCommentNode se crea uno nuevo en aDoc; si no, se analiza su contenido.
/// </summary>
/// <param name="aDoc">El documento Xml en el que se crea el comentario si aCommentNode es null</param> 
/// <param name="aCommentNode">El comentario con la información adicional</param> 
    private AdditionalComponentData(XmlDocument aDoc, XmlComment aCommentNode) 
    {
        m_commentNode = aCommentNode;
        L_Init(aDoc);
    }


/// <summary>
/// Eliminación del contenido del objeto
/// </summary>
    internal void L_Dipose() 
    {
        m_commentNode = null;
    }

//****
//**  FIN de Constructores
//************************************************

//************************************************
//**
//** Funciones
//**

/// <summary>
/// Comprobación de datos recuperados
/// </summary>
/// <param name="aDoc">El documento Xml, si no es null, es al que está asociado el OpType.XmlNode del comp</param> 
    private void L_Init(XmlDocument aDoc)
    {
        // A null node means a new component. The comment is created empty of a cid, with just the
        // prefix, and is not attached to any parent until ConnectTo.
        if (m_commentNode == null)
        {
            m_commentNode = aDoc.CreateComment(STN_COMMENT_ID);
        }
        else
        {
            ParseContent();
        }
    }

/// <summary>
/// Crea un AdditionalComponentData si encuentra información válida en formato String localizado en 
/// la información adicional de un componente
/// </summary>
/// <param name="aDoc">El documento Xml, si aCommentNode es null, se crea un nuevo objeto para el Doc indicado</param> 
/// <param name="aCommentNode">Nodo Node type=comment value tipo string con info en formato válido</param> 
/// <returns>Si el valor del Node es incorrecto o si aCommentNode y aDoc son nulos, puede devolver un null</returns>
/// <exception cref="SysException">Si la propiedad cid no es convertible a long</exception>
    static internal AdditionalComponentData NewCompData(XmlDocument aDoc, XmlComment aCommentNode) 
    {
        AdditionalComponentData rv = null;
        if (aCommentNode != null)
        {
            // Comments without the prefix are someone else's and yield null, letting FindCompData
            // keep walking back.
            if (aCommentNode.Value.StartsWith(STN_COMMENT_ID))
            {
                rv = new AdditionalComponentData(aDoc, aCommentNode);
            }
        }
        else if(aDoc != null)
        {
            // A null comment with a null document also yields null.
            rv = new AdditionalComponentData(aDoc, null);
        }
        return (rv);
    }

/// <summary>
/// Mira si existe informaión adicional válida para el componente indicado
/// </summary>
/// <param name="aComp">El comp a examinar</param> 
/// <returns>Un nuevo objeto AdditionalComponentData o un null</returns>
    static internal AdditionalComponentData FindCompData(Component aComp)
    {
        AdditionalComponentData rv = null;
        // A detached node has no siblings to search, so null is returned.
        if (aComp.OriXmlNode != null && aComp.OriXmlNode.ParentNode != null)
        {
            XmlNode nd = aComp.OriXmlNode;
            // Walks back through consecutive character-data siblings (comments, whitespace, text)
            // and stops at the first element or at the start of the parent. The first marked
            // comment found wins.
            while (nd != null)
            {
                // el XmlSignificantWhitespace lo crea XmlDocument.PreserveWhitespace, si no se cumple aparace como 
                // XmlText el texto correspondiente.
                nd = GetNextPreviousCharData(nd);
                if (nd != null)
                {
                    // hay un elemento de texto (comment, XmlText, etc...)
                    XmlComment cmt = nd as XmlComment;
                    if (cmt != null)
                    {
                        rv = AdditionalComponentData.NewCompData(cmt.OwnerDocument, cmt);
                        if (rv != null)
                        {
                            break;      // ok, ya se ha encontrado la info suplementaria
                        }
                    }
                }
            }
        }
        return (rv);
    }

/// <summary>
/// Obtiene un CharacterData (XmlComment, XmlSignificantWhitespace, ...) anterior al Node
/// </summary>
/// <param name="aNode">Node</param> 
    static private XmlCharacterData GetNextPreviousCharData(XmlNode aNode)
    {
        XmlCharacterData rv = null;
        XmlNode nd = aNode.PreviousSibling;
        if (nd != null)
        {
            // A preceding element gives null here, which ends the search in FindCompData.
            rv = nd as XmlCharacterData;
        }
        return (rv);
    }

/// <summary>
/// Actualizar si es necesario cuando cambiamos el padre
/// </summary>
/// <param name="aComp">Componente a actualizar</param> 
    internal void ConnectTo(Component aComp)
    {
        // Moves the comment only when the component's parent differs from the comment's. A reorder
        // within the same parent leaves the comment where it is, possibly no longer directly
        // before the node.
        if (aComp.OriXmlNode.ParentNode != null && aComp.OriXmlNode.ParentNode != m_commentNode.ParentNode)
        {
            // insertamos el commentario justo antes
            aComp.OriXmlNode.ParentNode.InsertBefore( m_commentNode, aComp.OriXmlNode );
        }
    }

/// <summary>
/// Analiza el contenido de información local y lo vuelca a las propiedades de la clase
/// </summary>
    private void ParseContent()
    {
        string exCont = m_commentNode.Value;
        if (!string.IsNullOrEmpty(exCont))
        {
            // Safe only because NewCompData checked the prefix before construction.
            exCont = exCont.Substring(STN_COMMENT_ID.Length);
            // procesamos información usando los separadores establecidos
            string[] lines = exCont.Split(STN_ITEM_SEP);
            // para todas las líneas procesar el par "name:value" se busca el STN_NAMEVALUE_SEP        
            foreach(string line in lines) 
            {
                int j = line.IndexOf(STN_NAMEVALUE_SEP);
                // j > 0 skips items with an empty name or no separator. For example, "cid:42"
                // gives j=3, name "cid" and value "42".
                if (j > 0 && j < line.Length) 
                {
                    string itmName = line.Substring(0, j);
                    string itmValue = "";
                    // Items with an empty value, such as "cid:", are ignored, so m_id keeps its
                    // previous value.
                    if (j < line.Length-1) 
                    {
                        itmValue = line.Substring(j+1);
                        AnalyzeItemValues(itmName, itmValue);
                    }
                }
            }
        }
    }

/// <summary>
/// Analiza un item procesado y actualiza la información relativa a este en los miembros de la clase
/// perocesándolo según la información del item
/// </summary>
/// <param name="anItemName">La propiedad a analizar y actualizar en la clase</param>
/// <param name="anItemValue">El valor de la propiedad anterior</param>
/// <exception cref="SysException">Si la propiedad cid no es convertible a long</exception>
    private void AnalyzeItemValues(string anItemName, string anItemValue) 
    {
        // Unknown names are ignored, so other items can share the comment.
        switch (anItemName)
        {
            case STN_CID_NAME :
                try
                {
                    m_id = long.Parse(anItemValue);
                } catch (Exception e2) 
                {
                    // Only the message is carried over; an overflowing or non-numeric cid surfaces
                    // as SysException.
                    throw (new SysException(e2.Message));
                }
                break;
        }
    }
    
/// <summary>
/// Construye el contenido de información a contener en el XmlComment asociado
/// </summary>
    private void SyncCompIDInXmlNode() 
    {
        // The whole comment is rebuilt with only the cid item, so any other items previously in it
        // are dropped.
        StringBuilder sb = new StringBuilder();
        sb.Append(STN_COMMENT_ID);
        sb.Append(STN_CID_NAME);
        sb.Append(':');
        // The "#" format writes nothing for zero, giving "cid:;", which ParseContent then skips as
        // an empty value.
        sb.Append(m_id.ToString("#"));
        sb.Append(STN_ITEM_SEP);
        m_commentNode.Value = sb.ToString();
    }
//****
//**  FIN de Funciones
//************************************************
        
    }
}
