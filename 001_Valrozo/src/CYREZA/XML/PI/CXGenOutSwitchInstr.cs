using System.Xml;
using Valrozo.CYREZA.IO;

namespace Valrozo.CYREZA.XML.PI
{
  /// General class for processing instructions to switch output to an own writer
  /// vor subsequent handling of the output
  public class CXGenOutSwitchInstr : CXGenInstruction
  {
    #region Attributes
    private XmlWriter m_originalWriter;
    private CXXmlWriter m_cxWriter;
    private bool m_originalSkipWhitespace;

    /// <summary>
    /// Holds the captured inner output as UTF-8 text; it is set only by SwitchToOriWriter.
    /// </summary>
    private string m_subValue;
    #endregion

    #region Construction & Disposal

    /// Constructor.
    public CXGenOutSwitchInstr()
    {
    }

    /// Used for global disposal.
    public override void L_Dispose ()
    {
      if (! IsDisposed)
      {
        // clean up own writer; don't flush
        if (m_cxWriter != null)
        {
          // Close(true) discards buffered output; this only happens when disposal comes between
          // Execute and EndExecute.
          m_cxWriter.Close (true);
        }

        base.L_Dispose();
      }
    }
    #endregion

    #region Abstract and overridable methods

    /// Overridable method.
    public override bool Validate (CXExecEnvironment anExecEnv, bool isOnOriNode, XmlReader anXmlReader)
    {
      return base.Validate (anExecEnv, isOnOriNode, anXmlReader);
    }

    /// Overridable method.
    public override bool EndValidate (bool isOnOriNode, XmlReader anXmlReader)
    {
      return base.EndValidate (isOnOriNode, anXmlReader);
    }

    /// Overridable method.
    public override void Execute (CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea)
    {
      SwitchToNewWriter (ea);
    }

    /// Overridable method.
    public override void EndExecute (CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea)
    {
      SwitchToOriWriter (ea);
    }

    /// Overridable method.
    public override void CheckEmptyState (bool anEmptyState)
    {
      if (anEmptyState)
      {
        // An instruction whose output is captured must have content.
        ThrowInstrIsEmptyExc();
      }
    }
    #endregion

    #region Support for subclasses
    /// Support method for subclasses.
    protected string SubValue
    {
      get { return m_subValue; }
    }
    #endregion

    #region Support methods
    private void SwitchToNewWriter (CXNamespaceDetectedEventArgs ea)
    {
      // Save orginal output to new writer
      m_originalWriter = ea.Writer;
      // The whitespace flag is saved with the writer, because capture forces whitespace skipping
      // and EndExecute has to restore both.
      m_originalSkipWhitespace = ea.SkipWhitespace;
      m_cxWriter = new CXXmlWriter (false, true, false);
      // Set new writer as current output
      ea.Writer = m_cxWriter.Writer;
      ea.SkipWhitespace = true;
    }

    private void SwitchToOriWriter (CXNamespaceDetectedEventArgs ea)
    {
      // The current writer must still be the capture writer; otherwise a nested switch was left
      // unbalanced and restoring would lose output.
      if (ea.Writer != m_cxWriter.Writer)
      {
        throw new CXStnException ("Writer sync error");
      }
      // restore original way
      ea.Writer = m_originalWriter;
      // The original writer is restored before the captured stream is read, so EndExecute in
      // subclasses writes to the outer output.
      m_originalWriter = null;
      ea.SkipWhitespace = m_originalSkipWhitespace;
      // Write substitution for output as substitution
      m_cxWriter.SetStreamToStart();
      m_subValue = CXIOUtils.GetUTF8String (m_cxWriter.InnerStream);
      m_cxWriter.Close (true);
      m_cxWriter = null;
    }
    #endregion

  }
}
