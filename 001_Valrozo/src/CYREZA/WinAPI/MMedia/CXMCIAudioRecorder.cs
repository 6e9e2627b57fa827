/*
 * Plays and records wave audio by sending MCI command strings through the CXMCIGen base, and adds
 * quality templates, recording modes and save handling on top. Quality templates are .wav files in
 * a WaveTmpl folder under the application startup path. GetQualityOptions opens each template once
 * under a throwaway alias, reads its format with SetQuality and caches the result in a static
 * table that all instances share. Open reads the format of the opened file, and SyncCurrQuality
 * matches it against that table, so GetQualityOptions must run before a file is opened. Record
 * marks the recording dirty, and both Save overloads clear that mark; they write only to paths
 * outside the template folder.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Collections;

using Valrozo.CYREZA;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.Dialog.MessageBox;
using System.Windows.Forms;

namespace Valrozo.CYREZA.WinAPI.MMedia {
  /// <summary>
  /// Carries one int set at construction and exposes it read-only through Position.
  /// </summary>
  public class PositionChangedEventArgs : EventArgs {

    #region member

    private int      m_Position;

    #endregion

    #region construction / Destruction ------

    public PositionChangedEventArgs (int aPosition) {
      m_Position = aPosition;
    }

    #endregion

    #region public member access -----

      public int Position {
        get { return m_Position; }
      }
      
    #endregion 
  }

  /// <summary>
  /// Carries one int length set at construction and exposes it read-only.
  /// </summary>
  public class LengthChangedEventArgs : EventArgs {

    #region member

    private int m_Length;

    #endregion

    #region construction / Destruction ------

    public LengthChangedEventArgs (int aLength) {
      m_Length = aLength;
    }

    #endregion

    #region public member access -----

    public int Length {
      get { return m_Length; }
    }

    #endregion
  }

  /// <summary>
  /// CXMCIAudioRecorder is the modul for playing and recording audio files
  /// </summary>
  public class CXMCIAudioRecorder : CXMCIGen, ICXAudioRecorder {

    #region static members ------

    /// <summary>
    /// The extension is stored without its dot; it builds both the "*.wav" search pattern for
    /// templates and the file name in NewAudio.
    /// </summary>
    internal const string STN_AUDIOREC_FILEEXT = "wav";

    #endregion

    #region member ------

    /// <summary>
    /// GetQualityOptions fills this table once and never rebuilds it. Keys are template file names
    /// without the extension, and values are the CXAudioQuality read from each file. Because the
    /// field is static, every recorder instance sees the same options.
    /// </summary>
    private static Hashtable    S_QualityOptions = null;

    /// <summary>
    /// Holds the format of the open file and is reset on close or on a failed open; QualityID is
    /// the matching template name, or null when no template matches.
    /// </summary>
    private CXAudioQuality      m_currAudioQuality;
    private bool                m_isRecording;
    /// <summary>
    /// Set when recording starts; cleared by a successful save, by Open and by ResetMembers.
    /// </summary>
    private bool                m_isDirty;
    private CXRecordingMode     m_currRecFormat;
 
    #endregion

    #region construction / Destruction ------

    public CXMCIAudioRecorder (ISynchronizeInvoke aSyncObject)
      : base (aSyncObject) {
      L_Init ();
    }

    /// <summary>
    /// Skips L_Init, so m_currAudioQuality stays null; ClosePlayer and FileSpecsInfo both check for
    /// that.
    /// </summary>
    internal CXMCIAudioRecorder() {
    }

    private void L_Init () {
      m_currAudioQuality = new CXAudioQuality();
    }

    #endregion 

    #region public member access ------

    public bool Recording {
      get { return m_isRecording; }
    }

    public bool IsDirty {
      get { return m_isDirty; }
    }

    public string CurrentAudioQuality {
      get { return m_currAudioQuality.QualityID; }
    }

    /// <summary>
    /// Record itself checks a related but different set of conditions: not recording, not playing
    /// and no active markers.
    /// </summary>
    public bool CanRecord {
      get { return IsOpen && !InRun && !MarkersActive; }
    }

    public CXRecordingMode CurrentRecordingFormat {
      get { return m_currRecFormat; }
    }

    /// <summary>
    /// Points FileName at the template for qualityID. For example, startup path C:\App and ID Voice
    /// give C:\App\WaveTmpl\Voice.wav. That path lies inside the template folder, so Save() without
    /// an argument will not write to it; Save(string) is needed to keep a new recording.
    /// </summary>
    public void NewAudio (string qualityID) {
      StringBuilder filename = new StringBuilder (GetTemplatePath ());
      filename.Append (Path.DirectorySeparatorChar);
      filename.Append (qualityID);
      filename.Append ('.');
      filename.Append (STN_AUDIOREC_FILEEXT);
      FileName = filename.ToString ();
      SetFileName (null);
    }

    public string[] GetQualityOptions () {
      if (S_QualityOptions == null) {
        S_QualityOptions = new Hashtable(10);

        // A new GUID in "N" form (32 hex digits, no hyphens) serves as an alias that is unlikely
        // to clash with another open device. Each template is opened and closed under it in turn,
        // so one alias covers the whole loop.
        string mciAlias = Guid.NewGuid().ToString("N");
        DirectoryInfo dirInfo = new DirectoryInfo (GetTemplatePath ());
        // If the template folder is missing, the cache stays empty but non-null, and no later call
        // retries the scan.
        if (dirInfo.Exists) {
          string fileType = "*." + STN_AUDIOREC_FILEEXT;
          FileInfo[] res = dirInfo.GetFiles (fileType);
          for (int i = 0; i < res.Length; i++) {
            string currFName = null;
            bool opened = false;
            try {
              string templateName = res[i].Name;
              // Removes the last four characters, which the search pattern guarantees are ".wav";
              // "Voice.wav" becomes the key "Voice".
              templateName = templateName.Remove (templateName.Length - 4, 4);

              CXAudioQuality currQuality = new CXAudioQuality();
              currQuality.QualityID = templateName;

              currFName = GetOpenString (res[i].FullName, mciAlias);
              CallMCIFunction (currFName, RTM.GetString ("msgMCIErrCtxMCIOpen"), false);
              opened = true;

              StringBuilder setFrmt = new StringBuilder();
              setFrmt.Append ("set ");
              setFrmt.Append (mciAlias);
              setFrmt.Append (" time format ms");
              // The time format is set to milliseconds before SetQuality runs its status queries.
              CallMCIFunction (setFrmt.ToString(), RTM.GetString ("msgMCIErrCtxSetTFmt"), false);
              SetQuality (currQuality, mciAlias);

              currFName = "close " + mciAlias;
              CallMCIFunction (currFName, RTM.GetString ("msgMCIErrCtxCloseCall"), false);
              // An entry is added only after its close succeeds, so a template that fails at any
              // step is left out of the options.
              S_QualityOptions.Add (templateName, currQuality);
            }
            catch (CXMCIException exc) {
              try {
                if (opened) {
                  currFName = "close " + mciAlias;
                  CallMCIFunction (currFName, RTM.GetString ("msgMCIErrCtxCloseCall"), false);
                }
              }
              catch (Exception exc2) {
                CXWAUtil.L_Ignore (exc2);
              }

              CXMessageBox.ShowSysExceptionError (exc);
            }
          }
        }
      }

      string[] ret = new string[S_QualityOptions.Keys.Count];
      int i2 = 0;
      foreach (string filename in S_QualityOptions.Keys) {
        ret[i2] = filename;
        i2++;
      }
      // Sorting gives a stable order that does not depend on the hash table's key order.
      Array.Sort (ret);

      return ret;
    }


    #endregion 

    #region Recording / Saving ------

    public void Record (CXRecordingMode aRecFormat) {
      // Calling this while recording, while playing or while markers are active does nothing.
      if (!m_isRecording && !Playing && !MarkersActive) {
        m_isRecording     = true;
        m_currRecFormat   = aRecFormat;
        ResetPaused();
        // The flags are set and the state-changed event fires before the timer starts and the MCI
        // record command is sent.
        m_isDirty         = true;
        OnStateChangedEvent ();

        RunTimer();
        string insert = " overwrite";
        // Insert mode appends " insert"; every other mode records with " overwrite".
        if (aRecFormat == CXRecordingMode.Insert) {insert = " insert";}
        string fname = "record " + MCIAlias + insert;
        CallMCIFunction (fname, RTM.GetString ("msgMCIErrCtxCallRecord"));
      }
    }

    public void Save () {
      // Nothing is written when there is no file name or when the file lies in the template
      // folder, so this overload never overwrites a template.
      if (!string.IsNullOrEmpty (FileName) && !CXIOUtils.IsPathASubPathOf (FileName, GetTemplatePath (), true)) {
        if (InRun) {
          Stop ();
        }

        // With "wait", the MCI call returns only after the file has been written, so the dirty
        // flag is cleared after a finished save.
        string stopMethod = "save " + MCIAlias + " wait";
        CallMCIFunction (stopMethod, RTM.GetString ("msgMCIErrCtxCallSave"));
        m_isDirty = false;
        OnStateChangedEvent ();
      }
    }

    public void Save (string aFileName) {
      // If the name equals the current file, the call goes through the in-place save and its
      // template-folder check.
      if (aFileName == FileName) {
        Save();
      }
      else {
        if (!string.IsNullOrEmpty (aFileName) && !CXIOUtils.IsPathASubPathOf (aFileName, GetTemplatePath (), true)) {
          if (InRun) {
            Stop ();
          }

          StringBuilder stopMethod = new StringBuilder();
          stopMethod.Append ("save ");
          stopMethod.Append (MCIAlias);
          // The name is wrapped in quotes so that a path containing spaces stays a single MCI
          // argument.
          stopMethod.Append (" \"");
          stopMethod.Append (aFileName);
          stopMethod.Append ('"');
          stopMethod.Append (" wait");
          CallMCIFunction (stopMethod.ToString(), RTM.GetString ("msgMCIErrCtxCallSave"));
          // The new name becomes current only after the save call has succeeded.
          SetFileName (aFileName);
          m_isDirty = false;
          OnStateChangedEvent ();
        }
      }
    }

    #endregion 

    #region Open / Close ------

    protected override void Open (string aFileName) {
      try {
        // Cleared before the open, so a freshly opened file starts clean even if the open then
        // fails.
        m_isDirty = false;
        base.Open (aFileName);
        SetQuality (m_currAudioQuality, MCIAlias);
        SyncCurrQuality();
      }
      catch (CXMCIException exc) {
        // On an MCI failure, the partly read quality is cleared before the exception is rethrown.
        m_currAudioQuality.Reset();
        throw exc;
      }
    }

    public override void ClosePlayer () {
      base.ClosePlayer ();
      if (m_currAudioQuality != null) {
        m_currAudioQuality.Reset ();
      }
    }

    #endregion

    #region base overrides ------

    protected override string MediaTypeName {
      get { return "waveaudio"; }
    }

    /// <summary>
    /// While recording, the end keeps moving, so the end counts as fixed only for an open device
    /// that is not recording.
    /// </summary>
    protected override bool HasFixedEnd {
      get { return IsOpen && !m_isRecording; }
    }

    public override string FileSpecsInfo {
      get {
        if (m_currAudioQuality != null) return m_currAudioQuality.TecPrintString();
        return null;
      }
    }

    public override bool InRun {
      get { return Playing || m_isRecording; }
    }

    public override bool CanPlay {
      get { return IsOpen && !InRun; }
    }

    public override bool CanPause {
      get { return InRun; }
    }

    public override bool CanStop {
      get { if (IsOpen) {
              if (StopToStart) {
                return InRun;
              }
              else {
                // Without StopToStart, Stop stays available while idle as long as the position is
                // not at the minimum.
                return InRun || !(Position == GetMinPos());
              }
            } 
            else return false;
      }
    }

    public override bool CanWind {
      get { return IsOpen && !Paused && !m_isRecording; }
    }

    public override bool CanMovePosition {
      get { return IsOpen && !m_isRecording; }
    }

    public override int Volume {
      get {
        return base.Volume;
      }
      set {
      }
    }

    /// <summary>
    /// Issues five status queries under the given alias (format tag, bytes per second, samples per
    /// second, bits per sample and channels) and stores each answer in aQuality. Each query has its
    /// own try block, so a failed query leaves only that field unchanged and the remaining queries
    /// still run.
    /// </summary>
    private void SetQuality (CXAudioQuality aQuality, string anMCIAlias) {
      StringBuilder mciCall = new StringBuilder();
      mciCall.Append ("status ");
      mciCall.Append (anMCIAlias);
      mciCall.Append (" format tag");

      CXMCIException mciExc;
      try {
        aQuality.Format = GetMCIStringValue (mciCall.ToString(), RTM.GetString ("msgMCIErrCtxReadFmtTag"), false);
      }
      catch (CXMCIException exc) {mciExc = exc; CXWAUtil.L_Ignore (mciExc);}

      // Setting Length to zero lets the same builder hold the next query.
      mciCall.Length = 0;
      mciCall.Append ("status ");
      mciCall.Append (anMCIAlias);
      mciCall.Append (" bytespersec");
      try {
        aQuality.BytesPerSec = GetMCIValue (mciCall.ToString(), RTM.GetString ("msgMCIErrCtxReadBPSec"), false);
      }
      catch (CXMCIException exc) { mciExc = exc; CXWAUtil.L_Ignore (mciExc); }

      mciCall.Length = 0;
      mciCall.Append ("status ");
      mciCall.Append (anMCIAlias);
      mciCall.Append (" samplespersec");
      try {
        aQuality.SamplesPerSec = GetMCIValue (mciCall.ToString(), RTM.GetString ("msgMCIErrCtxReadSPSec"), false);
      }
      catch (CXMCIException exc) { mciExc = exc; CXWAUtil.L_Ignore (mciExc); }

      mciCall.Length = 0;
      mciCall.Append ("status ");
      mciCall.Append (anMCIAlias);
      mciCall.Append (" bitspersample");
      try {
        aQuality.BitsPerSample = GetMCIValue (mciCall.ToString(), RTM.GetString ("msgMCIErrCtxReadBPSmp"), false);
      }
      catch (CXMCIException exc) { mciExc = exc; CXWAUtil.L_Ignore (mciExc); }

      mciCall.Length = 0;
      mciCall.Append ("status ");
      mciCall.Append (anMCIAlias);
      mciCall.Append (" channels");
      try {
        aQuality.Channels = GetMCIValue (mciCall.ToString(), RTM.GetString ("msgMCIErrCtxReadChas"), false);
      }
      catch (CXMCIException exc) { mciExc = exc; CXWAUtil.L_Ignore (mciExc); }
    }

    /// <summary>
    /// Clears QualityID, then takes the ID of the first cached option that reports the same
    /// quality. Hashtable order is undefined, so if two templates match, which name is chosen is
    /// not determined. If nothing matches, QualityID stays null.
    /// </summary>
    private void SyncCurrQuality () {
      m_currAudioQuality.QualityID = null;
      foreach (CXAudioQuality currQuality in S_QualityOptions.Values) {
        if (currQuality.IsSameQuality (m_currAudioQuality)) {
          m_currAudioQuality.QualityID = currQuality.QualityID;
          break;
        }
      }
    }

    private string GetTemplatePath () {
      string startupPath = Application.StartupPath;
      StringBuilder templatePath = new StringBuilder(startupPath);
      
      // The separator is added only when the startup path lacks one; for example, C:\App becomes
      // C:\App\WaveTmpl.
      if (!CXIOUtils.PathEndsWithDirSeparator (startupPath)) {
        templatePath.Append (Path.DirectorySeparatorChar);
      }
      templatePath.Append ("WaveTmpl");

      return templatePath.ToString();
    }

    protected override void ResetMembers () {
      base.ResetMembers ();

      m_isRecording = false;
      m_isDirty     = false;
      // The recording mode returns to New.
      m_currRecFormat = CXRecordingMode.New;
    }

    protected override void PauseCalled () {
      // A pause during recording fixes the recorded length, so Length is recomputed and announced.
      if (m_isRecording) {
        ResetLength();
        FireLengthChangedEvent (Length);
      }
    }

    protected override void StopCalled () {
      if (m_isRecording) {
        // The recording state ends before the length is recomputed, so HasFixedEnd and CanWind see
        // a finished recording.
        m_isRecording = false;
        ResetLength ();
        FireLengthChangedEvent (Length);
      }
    }

    #endregion
  }
  //class CXMCIAudioRecorder
}
//namespace Valrozo.STN.WinAPI.MMedia
