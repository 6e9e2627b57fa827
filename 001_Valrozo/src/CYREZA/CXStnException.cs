/*
 * Defines the library's exception types. The general exception can carry an optional explanation
 * text and help topic alongside its message. The media exception adds a context string and
 * rebuilds Message as a prefix, the context, a resource-supplied error label and the base message.
 * The MCI exception only swaps the prefix for a fixed text.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Valrozo.CYREZA.Help;

namespace Valrozo.CYREZA
{
  /// <summary>
  /// General Std.LIB exception class
  /// </summary>
  public class CXStnException : Exception
  {
    private string m_explText;
    private ICXHelpTopic m_hlpTopic;
 
    #region constructors
    public CXStnException()
    {
    }

    public CXStnException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    protected CXStnException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }

    /// <summary>
    /// Chains to the three-argument constructor with a null explanation and a null help topic, so
    /// both properties start out null.
    /// </summary>
    public CXStnException(string message)
      : this(message, null, null)
    {
    }

    /// <summary>
    /// Explanation and help topic are only stored here; both stay settable later through their
    /// properties.
    /// </summary>
    public CXStnException(string message, string explanation, ICXHelpTopic helpTopic)
      : base(message)
    {
      m_explText = explanation;
      m_hlpTopic = helpTopic;
    }

    public CXStnException(string message, string explanation, ICXHelpTopic helpTopic, Exception innerException)
      : base(message, innerException)
    {
      m_explText = explanation;
      m_hlpTopic = helpTopic;
    }
    #endregion

    public string Explanation
    {
      get
      {
        return m_explText;
      }
      set
      {
        m_explText = value;
      }
    }

    public ICXHelpTopic HelpTopic
    {
      get
      {
        return m_hlpTopic;
      }
      set
      {
        m_hlpTopic = value;
      }
    }
  }
}

namespace Valrozo.CYREZA.WinAPI.MMedia
{
  ///<summary>
  /// general exception class for media devices (MCI and DirectShow medias)
  ///</summary>
  public class CXMediaException : CXStnException
  {
    private string l_Context;

    /// <summary>
    /// The context string is kept separately so that Message can put it in front of the plain
    /// message text.
    /// </summary>
    public CXMediaException(string aContext, string aMessage) : base(aMessage)
    {
      l_Context = aContext;
    }

    /// <summary>
    /// Composed on every read and never cached. For example, context "open file" and message
    /// "device busy" give "&lt;prefix&gt;: open file", a blank line, then the resource label
    /// followed by "device busy".
    /// </summary>
    public override string Message
    {
      get
      {
        StringBuilder l_text = new StringBuilder();
        l_text.Append(this.ContextPrefix);
        l_text.Append(": ");
        l_text.Append(l_Context);
        l_text.Append("\n\n");
        l_text.Append(CXResMan.RM.GetString("msgMDevExcErrTxt"));
        l_text.Append(base.Message);
        return l_text.ToString();
      }
    }

    /// <summary>
    /// Subclasses override this to change only the first part of Message.
    /// </summary>
    protected virtual string ContextPrefix
    {
      get
      {
        return CXResMan.RM.GetString("msgMDevExcFuncTxt");
      }
    }
  }
  ///<summary>
  /// exception class for exceptions arising from MCI functions
  ///</summary>
  public class CXMCIException : CXMediaException
  {
    public CXMCIException(string aContext, string aMessage) : base(aContext, aMessage)
    {
    }

    /// <summary>
    /// A fixed literal rather than a resource lookup, so this prefix is the same in every language.
    /// </summary>
    protected override string ContextPrefix
    {
      get
      {
        return "MCI-Function";
      }
    }
  }
}
