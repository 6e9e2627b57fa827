/*
 * Keeps a unit's whole text as the XML value of one component and applies insert, delete and
 * replace edits to that string, recording each edit as an undoable memento. Editor edits arrive
 * through the internal overloads that take event args. Each edit rebuilds the full string, stores
 * it through SetTextData with a memento, then raises the matching event. Undo and Redo turn a
 * memento back into a call on the private overloads and set m_isOwnModification, so event-args
 * calls made during that replay are ignored. A new file can be seeded from a template file in the
 * application's startup directory.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Undo;
using Valrozo.TypeLib.XML;
using Valrozo.Main;
using Valrozo.TextEdit;
using Valrozo.TextEdit.Base;
using Valrozo.Model.Undo;
using Valrozo.Model.Undo.Text;

namespace Valrozo.Model.Text
{
  /// <summary>
  /// Base class for unit files that are treated as plaint text components by
  /// the text editor.
  /// </summary>
  public class GenTextFile : UnitFile
  {
    //**************************** CONSTRUCTORS **************************//
    //*******************************************************************//
    #region Constructors

    public GenTextFile(
      XmlNode anXmlNode, XMLSchema aSchema, XMLTypeDict aTypeDict, bool isDeepCopy) 
      : base(anXmlNode, aSchema, aTypeDict, isDeepCopy)
    {
    }

    public GenTextFile(
      XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, 
      XmlDocument aTargetXmlDocument) 
      : base(anXmlSchemaElement, aSchema, aTargetXmlDocument)
    {
    }

    /// <override/>
    public override void L_Dispose()
    {
      // Disposal is forwarded to the base only while the object is not yet disposed, so a repeated
      // call does nothing here.
      if (!this.L_IsDisposed)
      {
        base.L_Dispose();
      }
    }
    #endregion Constructors
    //******************************* METHODS ****************************//
    //********************************************************************//
    #region Methods

    /// <override/>
    protected override void InitInnerSchema()
    {
    }

    /// <override/>
    protected override void InitCompFromScratch()
    {
      // Base initialisation runs first. The template is then loaded only when a derived class
      // names one and the text is still empty, so existing text is never overwritten.
      base.InitCompFromScratch();
      if (!string.IsNullOrEmpty(this.StnTextTemplateFileName) &&
        string.IsNullOrEmpty(this.TextComponent.getXmlValue()))
      {
        // The template name is resolved against the executable's startup directory; a name such as
        // "t.txt" becomes that directory plus "t.txt".
        string filePath = System.Windows.Forms.Application.StartupPath; 
        filePath = Path.Combine(filePath, this.StnTextTemplateFileName);
        StreamReader reader = null;
        try
        {
          // Open the file and read its contents.
          if (File.Exists(filePath))
          {
            reader = new StreamReader(filePath);
            string templateContents = reader.ReadToEnd();
            // Line breaks are normalised before storing so that the stored text uses single "\n"
            // breaks like the rest of the editing code.
            templateContents = this.ConvertNewLineChars(templateContents);
            // The template is stored through RawSetXmlValue, which takes no memento, unlike
            // SetTextData.
            this.TextComponent.RawSetXmlValue(templateContents);
          }
        }
        catch(Exception exc)
        {
          // A missing or unreadable template is not treated as an error: the text simply stays
          // empty.
          CXWAUtil.L_Ignore(exc);
        }
        finally
        {
          if (reader != null)
          { 
            // Closing in finally releases the file even when reading throws.
            reader.Close(); 
          }
        }
      }
    }

    /// <override/>
    protected override void FillNewXmlDocument(XmlDocument anXDoc)
    {
      // A new document gets only an empty "gentext" root element in the GenText namespace.
      XmlElement root = anXDoc.CreateElement(null, 
        "gentext", 
        GenTextFile.STN_CXGENTEXTNAMESPACE);
      anXDoc.AppendChild(root);
    }


    /// <summary>
    /// Derived classes return a template file name here. The default of null means no template is
    /// loaded.
    /// </summary>
    protected virtual string StnTextTemplateFileName
    {
      get { return null; }
    }

    /// <summary>
    /// Example: "a\r\nb" becomes "a\nb". A lone "\r" is left as it is.
    /// </summary>
    protected virtual string ConvertNewLineChars(string aText)
    {
      return aText.Replace("\r\n", "\n");
    }

    /// <summary>
    /// Every GenTextFile uses the one GenText schema held by ProjHandler.
    /// </summary>
    internal override XMLSchema InnerSchema
    {
      get
      {
        return ProjHandler.Inst.SchemaForGenText;
      }
    }
    /*--------------------------------------------------------------------*/
    /// <override/>
    protected override void setDirty(Component aComp)
    {
      // Every component change handled here also raises TextChangedEvent, after the base has
      // processed it.
      base.setDirty(aComp);
      this.OnTextChangedEvent();
    }

    public string TextData
    {
      get
      {
        // A null value is mapped to "" so callers and the Insert/Remove calls below never see
        // null.
        string val= this.TextComponent.getXmlValue();
        if (val==null)
        {
          val="";
        }
        return val;
      }
    }

    /// <summary>
    /// By default the text lives in the first child component; derived classes can point elsewhere
    /// by overriding this.
    /// </summary>
    protected virtual Component TextComponent
    {
      get { return this.L_Components[0]; }
    }

    /// <summary>
    /// Replaces the whole text without a memento and without raising any text event.
    /// </summary>
    internal void RawSetTextData(string aVal)
    {
      this.TextComponent.RawSetXmlValue(aVal);
    }

    #region TextModified
    //********************************************************************//
    internal void InsertText(TextChangedEventArgs ea)
    {
      // Handles an edit reported by the editor. It is skipped while Undo or Redo is replaying a
      // memento, because the flag is set then.
      if (!this.m_isOwnModification)
      {
        // The editor's selection holder becomes the memento's tag, so Undo and Redo can later hand
        // it back through the event args.
        this.CoreInsert(ea.Modifier, ea.StartIndex, ea.Text, ea.SelectionHolder);
        this.OnTextInsertedEvent(ea);
      }
    }

    /// <summary>
    /// aMementoMode should be used if aTag is a memento tag.
    /// </summary>
    private void InsertText(int aStartIndex, string aText, object aMementoTag,
      TextMementoMode aTextMomentoMode)
    {
      // Replay path: no modifier, and the new memento gets no tag. The old memento's tag goes into
      // the event args instead.
      this.CoreInsert(null, aStartIndex, aText, null);
      TextChangedEventArgs ea= 
        new TextChangedEventArgs(null, aStartIndex, aText);
      // The `as` cast yields null when the tag is not a SelectionHolder.
      ea.SetSelHolder(aMementoTag as SelectionHolder);
      ea.TextMementoMode= aTextMomentoMode;
      this.OnTextInsertedEvent(ea);
    }
    //***************************************************//
    private void CoreInsert(object aModifier, int aStartIndex, string aText,
      object aTag)
    {
      // Example: "abc".Insert(1, "XY") gives "aXYbc". The index must lie between 0 and the text
      // length, or Insert throws.
      string data = this.TextData.Insert(aStartIndex, aText);
      // The memento keeps the index and the inserted text, which is all Undo needs to delete it
      // again.
      InsertMemento insMemento = new InsertMemento(this, aStartIndex, aText);
      insMemento.SetTag(aTag);
      // Stored through the virtual SetTextData so derived classes see every edit together with its
      // memento.
      this.SetTextData(data, insMemento);
    }
    //********************************************************************//
    internal void DeleteText(TextChangedEventArgs ea)
    {
      // Same guard as InsertText: editor deletes are ignored during Undo or Redo replay.
      if (!this.m_isOwnModification)
      {
        this.CoreDeleteText(ea.Modifier, ea.StartIndex, ea.Text, 
          ea.SelectionHolder);
        this.OnTextDeletedEvent(ea);
      }
    }

    /// <summary>
    /// aMementoMode should be used if aTag is a memento tag.
    /// </summary>
    private void DeleteText(int aStartIndex, string aText, object aMementoTag,
      TextMementoMode aTextMomentoMode)
    {
      this.CoreDeleteText(null, aStartIndex, aText, null);
      TextChangedEventArgs ea= 
        new TextChangedEventArgs(null, aStartIndex, aText);
      ea.SetSelHolder(aMementoTag as SelectionHolder);
      ea.TextMementoMode= aTextMomentoMode;
      this.OnTextDeletedEvent(ea);
    }
    //***************************************************//
    private void CoreDeleteText(object aModifier, int aStartIndex, 
      string aText, object aTag)
    {
      // Only aText.Length is used to cut; its content is not compared. Example: "aXYbc".Remove(1,
      // 2) gives "abc".
      string data = this.TextData.Remove(aStartIndex, aText.Length);
      DeleteMemento delMemento = 
        new DeleteMemento(this, aStartIndex, aText);
      delMemento.SetTag(aTag);
      this.SetTextData(data, delMemento);
    }
    //********************************************************************//
    internal void ReplaceText(TextReplacedEventArgs ea)
    {
      // Same guard as InsertText, for replace edits from the editor.
      if (!this.m_isOwnModification)
      {
        this.CoreReplaceText(ea.Modifier, ea.StartIndex, ea.OldText, 
          ea.NewText, ea.SelectionHolder);
        this.OnTextReplacedEvent(ea);
      }
    }

    /// <summary>
    /// aMementoMode should be used if aTag is a memento tag.
    /// </summary>
    private void ReplaceText(int aStartIndex, string anOldText, 
      string aNewText, object aMementoTag, TextMementoMode aTextMomentoMode)
    {
      this.CoreReplaceText(null, aStartIndex, anOldText, aNewText, null);
      TextReplacedEventArgs ea= 
        new TextReplacedEventArgs(null, aStartIndex, anOldText, aNewText);
      ea.SetSelHolder(aMementoTag as SelectionHolder);
      ea.TextMementoMode= aTextMomentoMode;
      this.OnTextReplacedEvent(ea);
    }
    //***************************************************//
    private void CoreReplaceText(object aModifier, int aStartIndex, 
      string anOldText, string aNewText, object aTag)
    {
      // A replace is a remove followed by an insert at the same index. Example: replacing "b" at 1
      // in "abc" with "ZZ" gives "ac", then "aZZc".
      string data = this.TextData.Remove(aStartIndex, anOldText.Length);
      data = data.Insert(aStartIndex, aNewText);
      ReplaceMemento repMemento = 
        new ReplaceMemento(this, aStartIndex, anOldText, aNewText);
      repMemento.SetTag(aTag);
      SetTextData(data, repMemento);
    }
    //********************************************************************//
    protected virtual void SetTextData(
      string aNewText, ICXMemento aMemento)
    {
      // Unlike RawSetTextData, this passes the memento along with the new value.
      this.TextComponent.SetXmlValue(aNewText, aMemento);
    }
    #endregion TextModified
    //********************************************************************//
    /// <override/>
    public override void Undo(ComponentMemento aMemento)
    {
      // The flag is set before replay and cleared in finally, even if the replay throws.
      this.m_isOwnModification = true;
      try
      {
        InsertMemento insert= aMemento as InsertMemento;
        if (insert!=null)
        {
          // Undoing an insert deletes the same text at the same index.
          this.DeleteText(insert.StartIndex, insert.Text, aMemento.Tag,
            TextMementoMode.Undo);
        }
        else 
        {
          DeleteMemento delete= aMemento as DeleteMemento;
          if (delete!=null)
          {
            // Undoing a delete re-inserts the removed text at its old index.
            this.InsertText(delete.StartIndex, delete.Text, aMemento.Tag,
              TextMementoMode.Undo);
          }
          else 
          {
            ReplaceMemento replace= aMemento as ReplaceMemento;
            if (replace!=null)
            {
              // Undoing a replace swaps the roles: NewText is removed and OldText is put back.
              this.ReplaceText(replace.StartIndex, 
                replace.NewText, replace.OldText, aMemento.Tag,
                TextMementoMode.Undo);
            }
            else
            {
              // Any other memento kind is handled by the base class.
              base.Undo(aMemento);
            }
          }
        }
      }
      finally
      {
        this.m_isOwnModification = false;
      }
    }

    /// <override/>
    public override void Redo(ComponentMemento aMemento)
    {
      this.m_isOwnModification = true;
      try
      {
        InsertMemento insert= aMemento as InsertMemento;
        if (insert!=null)
        {
          // Redo repeats the original edit with the memento's own values.
          this.InsertText(insert.StartIndex, insert.Text, aMemento.Tag,
            TextMementoMode.Redo);
        }
        else 
        {
          DeleteMemento delete= aMemento as DeleteMemento;
          if (delete!=null)
          {
            this.DeleteText(delete.StartIndex, delete.Text, aMemento.Tag,
              TextMementoMode.Redo);
          }
          else 
          {
            ReplaceMemento replace= aMemento as ReplaceMemento;
            if (replace!=null)
            {
              // Redo of a replace uses the original order: OldText is removed and NewText is
              // inserted.
              this.ReplaceText(replace.StartIndex, 
                replace.OldText, replace.NewText, aMemento.Tag,
                TextMementoMode.Redo);
            }
            else
            {
              // Any other memento kind is handled by the base class.
              base.Redo(aMemento);
            }
          }
        }
      }
      finally
      {
        this.m_isOwnModification = false;
      }
    }
    //********************************** EVENTS *********************************//
    //***************************************************************************//
    #region Events

    public event TextInsertedEventHandler TextInsertedEvent;
    /// <summary>
    /// Raised after both editor edits and replayed ones. Replays carry TextMementoMode Undo or
    /// Redo.
    /// </summary>
    private void OnTextInsertedEvent(TextChangedEventArgs e)
    {
      if (TextInsertedEvent != null) 
      {
        TextInsertedEvent(this, e);
      }
    }

    public event TextDeletedEventHandler TextDeletedEvent;
    /// <summary>
    /// Raised after the text has already been changed, the same as the insert event.
    /// </summary>
    private void OnTextDeletedEvent(TextChangedEventArgs e)
    {
      if (this.TextDeletedEvent != null) 
      {
        this.TextDeletedEvent(this, e);
      }
    }

    public event TextReplacedEventHandler TextReplacedEvent;
    /// <summary>
    /// The args carry both the old and the new text.
    /// </summary>
    private void OnTextReplacedEvent(TextReplacedEventArgs e)
    {
      if (this.TextReplacedEvent != null) 
      {
        this.TextReplacedEvent(this, e);
      }
    }

    public event EventHandler TextChangedEvent;
    /// <summary>
    /// Raised from setDirty and carries no detail about the edit.
    /// </summary>
    private void OnTextChangedEvent()
    {
      if (this.TextChangedEvent != null) 
      {
        this.TextChangedEvent(this, EventArgs.Empty);
      }
    }
    #endregion Events
    #endregion Methods
    //**************************** VARIABLES ****************************//
    //*******************************************************************//
    #region Variables
    private bool m_isOwnModification= false;

    #endregion Variables

    //**************************** PROPERTIES ***************************//
    //*******************************************************************//
    #region Properties

    //********************************//
    internal static string STN_CXGENTEXTNAMESPACE= 
      @"http://www.product.example/GenText.xsd";
    #endregion Properties
  }
}
