/*
 * A project text file that can hold variables and hands its processing to a variable-text
 * processor. The processor comes from the GetNewVarTextProcessor factory, which subclasses
 * override. It is created lazily on first access and thrown away whenever the text is replaced, so
 * the next access builds a fresh one from the new text. Display options are read from XML
 * attributes, and defaults apply when an attribute is missing or empty.
 */
using System;
using System.Windows.Forms;

using Valrozo.IO;
using Valrozo.Main;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Utils;

using Valrozo.Ctls.DesPage.VarText.Comp;
using Valrozo.CYREZA.Undo;

using Valrozo.TypeLib.XML;
using XmlNode = System.Xml.XmlNode;
using XmlSchemaElement = System.Xml.Schema.XmlSchemaElement;
using XmlSchemaComplexType = System.Xml.Schema.XmlSchemaComplexType;
using XmlDocument = System.Xml.XmlDocument;
using XmlReader = System.Xml.XmlReader;

namespace Valrozo.Model.Text
{
  public class VariableTextFile : GenTextFile, I_StartProcessing
  {
    #region Class members
    /// <summary>
    /// Null until VarTextProcessor is first read, and set back to null by SetTextData.
    /// </summary>
    private GenVarTextProcessor m_vtProcessor;
    #endregion Class members

    #region Constructors
    public VariableTextFile(XmlNode anXmlNode, XMLSchema aSchema,
      XMLTypeDict aTypeDict, bool isDeepCopy)
      :
      base(anXmlNode, aSchema, aTypeDict, isDeepCopy)
    {
    }

    public VariableTextFile(XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, XmlDocument aTargetXmlDocument)
      :
      base(anXmlSchemaElement, aSchema, aTargetXmlDocument)
    {
    }
    #endregion Constructors

    #region Interface IDisposable
    public override void L_Dispose()
    {
      if (!L_IsDisposed)
      {
        // The processor may never have been created, because creation is lazy.
        if (m_vtProcessor != null)
        {
          m_vtProcessor.L_Dispose();
        }
        base.L_Dispose();
      }
    }
    #endregion Interface IDisposable

    #region Interface I_StartProcessing
    public void StartProcessing()
    {
    }

    public I_ProcessStarter ProcessStarter
    {
      get
      {
        // Returns the main form's design window when the start window is a MainForm, and null
        // otherwise.
        MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
        if (mainForm != null)
        {
          return mainForm.TWDesign;
        }
        return null;
      }
    }
    #endregion Interface I_StartProcessing

    protected override void SetTextData(string aNewText, ICXMemento aMemento)
    {
      if (m_vtProcessor != null)
      {
        // Discards the processor built from the old text, so the next read of VarTextProcessor
        // creates one for the new text.
        m_vtProcessor.L_Dispose();
        m_vtProcessor = null;
      }
      base.SetTextData(aNewText, aMemento);
    }


    #region Public Properties
    /// <summary>
    /// Override this Factory Method!
    /// Creates a new GenVarTextProcessor child (e.g. TransformProcessor) as used by this VariableTextFile.
    /// </summary>
    /// <returns></returns>
    internal virtual GenVarTextProcessor GetNewVarTextProcessor()
    {
      // The base factory has no processor to give, so subclasses supply one.
      return null;
    }

    public bool OpenNewResultWindow
    {
      get 
      {
        // When the attribute is missing or empty it counts as "true". The comparison ignores case,
        // so "False" gives false, and so does any other value such as "yes".
        string newResultWindow = getXmlAttributeValue("newResultWindow");
        if (String.IsNullOrEmpty(newResultWindow))
        {
          newResultWindow = "true";
        }
        return newResultWindow.ToLower().Equals("true");
      }
    }

    public bool HasVariables
    {
      get
      {
        // Reading this creates the processor if none exists yet.
        return VarTextProcessor.HasVariables;
      }
    }

    public GenVarTextProcessor VarTextProcessor
    {
      get 
      {
        if (m_vtProcessor == null)
        { // lazy initialization
          m_vtProcessor = GetNewVarTextProcessor();
        }
        return m_vtProcessor;
      }
    }
    public VarAlignment InputPanelAlign
    {
      get 
      {
        // Left is used when the attribute is absent, and Left is also passed to the conversion
        // helper as its default.
        VarAlignment retVal = VarAlignment.Left;
        string inputPnlAlign = getXmlAttributeValue("inputPnlAlign");
        if (!String.IsNullOrEmpty(inputPnlAlign))
        {
          retVal = CXStringUtil.StringToEnum<VarAlignment>(inputPnlAlign, VarAlignment.Left);
        }
        return retVal;
      }
    }
    #endregion Public Properties

  }
}
