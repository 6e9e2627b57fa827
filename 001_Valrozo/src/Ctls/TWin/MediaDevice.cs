/*
 * Hosts a media playback and audio recording panel whose player is chosen by a MediaController
 * from the linked file's extension. CoreSetFile reuses a compatible player or disposes it and
 * obtains a new one. SetMPlayer pushes step lengths, stop behaviour and video format to the player
 * and subscribes to its position, length and state events, which update the trackbar, the position
 * label and the command states. Commands call Perform or PerformPosMove, which forward to the
 * player or to the recording and compression routines. Saved recordings may be compressed and then
 * become the current link. restoreState creates the MediaAutoStarter, so it must run before
 * saveState and before auto start is used.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;

using Valrozo.Exc;
using Valrozo.Main;
using Valrozo.Ctls.Tools;
using Valrozo.Ctls.MediaDevice;
using Valrozo.Dialog.Preferences;
using Valrozo.Connector;
using Valrozo.IO;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.ToolStrip;
using Valrozo.CYREZA.Ctls.Trackbar;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Ctls.TWin;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.WinAPI.MMedia;
using Valrozo.CYREZA.Utils;
using CmdType = Valrozo.Ctls.MediaDevice.CmdType;

namespace Valrozo.Ctls.TWin {
  ///
  /// A panel for media files.
  /// 
  [CXHelpAttribute("htTWinMDevice")]
  public class MediaDevice : GenLinkWin {
    /// <summary>
    /// Bounds and default for the short step, in the same units as the player position, which the
    /// position label reads as milliseconds. ShortStepLength replaces any value outside 100..4000
    /// with 1000.
    /// </summary>
    internal static int STN_LENGTH_SHORTSTEP_MIN = 100;
    internal static int STN_LENGTH_SHORTSTEP_MAX = 4000;
    internal static int STN_LENGTH_SHORTSTEP     = 1000;

    /// <summary>
    /// Bounds and default for the long step. LongStepLength replaces any value outside 5000..60000
    /// with 10000, so 3000 becomes 10000 while 60000 is kept.
    /// </summary>
    internal static int STN_LENGTH_LONGSTEP_MIN = 5000;
    internal static int STN_LENGTH_LONGSTEP_MAX = 60000;
    internal static int STN_LENGTH_LONGSTEP     = 10000;

    /// <summary>
    /// Used by restoreState when no StopToStart value has been stored.
    /// </summary>
    internal static bool STN_STOP_TO_START_STATE = false;

    // default values for audio recording
    internal const string STN_AUDIOREC_FOLDER = "audiorecords";
    /// <summary>
    /// restoreState uses the literal false as the stored default for both of these settings.
    /// </summary>
    internal const bool   STN_SHOW_SAVEDLG    = false;
    internal const bool   STN_SHOW_MILLISECS  = false;

    // file compression behavior
    internal const bool   STN_COMPR_DELSRC        = true;
    /// <summary>
    /// restoreState falls back to CompressMode.Manual when the stored mode name does not parse.
    /// </summary>
    internal const CompressMode STN_COMPR_MODE    = CompressMode.Manual;   
    /// <summary>
    /// Extensions handed to the FileCompressor. InvokeFileCompressor swaps a link's extension for
    /// one of these to name the output, so a.wav becomes a.mp3 when compressing.
    /// </summary>
    internal const string STN_CMPR_EXT = ".mp3";
    internal const string STN_DECMPR_EXT = ".wav";

    /// <summary>
    /// Shown for the position or the length when the value is negative, as with the -1 that
    /// RefreshTsInfoLabel receives while no player is set.
    /// </summary>
    private static string EMPTY_POS_LBL = "- - -";
    /// <summary>
    /// Position first, then length, each padded by one space, for example ' 00:01:23 / 00:04:10 '.
    /// </summary>
    private static string POS_LEN_FORMAT = " {0} / {1} ";
    /// <summary>
    /// Passed to every save-permission and target-directory check made when saving a recording.
    /// </summary>
    private static Environment.SpecialFolder[] sm_allowedSpecialFoldersForSave = new Environment.SpecialFolder[] { Environment.SpecialFolder.MyMusic, Environment.SpecialFolder.Personal };
    
    /// <summary>
    /// Steers what DoCompress does after a recording is saved: Manual skips compression, Query asks
    /// the user, and Auto compresses without asking. The Compress command works in every mode.
    /// </summary>
    public enum CompressMode {
      Manual = 0, Query, Auto
    }

    private const string STN_CMPR_NAME                  = "WaveCompressor";
    /// <summary>
    /// Start of generated recording names; GetNewRecFileName appends a formatted timestamp and
    /// '.wav'.
    /// </summary>
    private const string STN_AUDIOREC_FILEPREFIX        = "arc";
    private const int STN_MIN_VOL                       = 0;
    private const int STN_MAX_VOL                       = 1000;
    private const string STN_MEDIACTL_NAME              = "MediaCtl";

    // Wordings in resource file and instantiation in Init() or in property get methods
    private string m_statusBarTemplate;
    /// <summary>
    /// Format strings built by InitStatusBarTemplate. The full one takes file specs, size in KB and
    /// last write time. The short one takes only size and time, and is used when the player reports
    /// no specs.
    /// </summary>
    private string m_shortStatusBarTemplate;

    private CXCommandGroup m_cmdGrpNavControls;

    /// <summary>
    /// Created in AddControls and disposed in Dispose.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Shows ' position / length '. It is inserted into the main toolbar after the Loop command and
    /// given a fixed width by CalcPosTsItemWidth.
    /// </summary>
    private ToolStripLabel m_tsLblPosLen;
    /// <summary>
    /// Seek bar. Its Maximum follows the media length and its Value follows the player position;
    /// user input on it is written back to the player.
    /// </summary>
    private CXTrackbar m_trbPosition;
    /// <summary>
    /// Hosts the video output. The CurrentVideoIType setter creates it for the current interface
    /// type, and it is visible only while the player is a video player.
    /// </summary>
    private Control m_videoContainer;

    /// <summary>
    /// Each command object is created once and then added to both a toolbar group and, for the main
    /// controls, the menu group, so a change of Checked or Enabled applies to the same instance in
    /// both places.
    /// </summary>
    private CmdRecord m_cmdRecord;
    private CmdSimple m_cmdStart;
    private CmdSimple m_cmdStop;
    private CmdSimple m_cmdPause;
    private CmdAutoStart m_cmdAutoStart;
    private CmdSimple m_cmdLoop;
    private CmdSimple m_cmdToStart;
    private CmdSimple m_cmdToEnd;
    private CmdPosMove m_cmdForward;
    private CmdPosMove m_cmdBackward;
    private CmdPosMove m_cmdFastForward;
    private CmdPosMove m_cmdFastBackward;
    private CmdSimple m_cmdCompress;
    private CmdSimple m_cmdDecompress;

    /// <summary>
    /// restoreState checks the one whose format matches the stored value.
    /// </summary>
    private CmdDispFmt m_cmdDispFmt4_3;
    private CmdDispFmt m_cmdDispFmt16_9;
    private CmdDispFmt m_cmdDispFmtVar;

    // Options accessible via UI or Preferences Dialog
    private bool m_stopToStart;
    /// <summary>
    /// Last values accepted by the step properties. They are copied to every new player in
    /// SetMPlayer and are also set on the trackbar.
    /// </summary>
    private int m_shortStep;
    private int m_longStep;
    /// <summary>
    /// Applied to each video player in SetMPlayer and again whenever VideoDisplayFormat changes.
    /// </summary>
    private CXVideoDisplayFormat m_videoDisplayFormat;

    // MediaController, MMDrivers and Player
    private MediaController m_mediaController;
    /// <summary>
    /// The active player or recorder, or null when nothing is linked or no device matched. Command
    /// paths cast it to ICXAudioRecorder, ICXAudioPlayer or ICXVideoPlayer to decide what is
    /// possible.
    /// </summary>
    private ICXMMGen m_mPlayer;

    // CurrentState im Player / Aud-Rec / Vid
    private int m_currPos;
    /// <summary>
    /// Last values written by RefreshTsInfoLabel, kept so that ShowMilliseconds can reformat the
    /// label without querying the player.
    /// </summary>
    private int m_currLen;
    private string m_currPosInfo;
    private string m_currLengthInfo;
    /// <summary>
    /// Compared in the CurrentVideoIType setter to decide whether the video container must be
    /// rebuilt.
    /// </summary>
    private MediaInterfaceType m_currVideoIType;
    
    // question whether to save recording with/without dialog (file system dependent part)
    private string m_stnAudioRecFolder;
    /// <summary>
    /// When true, SaveNewRecFile asks for a path. Otherwise it saves under the standard recording
    /// folder with a generated name.
    /// </summary>
    private bool m_showSaveDialog;
    private bool m_showMilliSecs; // UI property
    /// <summary>
    /// Folder of the last path picked in the save dialog. SaveNewRecFile prefers it while it still
    /// validates, and the StnAudioRecFolder setter clears it.
    /// </summary>
    private string m_lastCustAudioRecFolder;

    // file compression
    private FileCompressor m_fileCompressor;
    private CompressMode m_comprMode;
    /// <summary>
    /// When true, the uncompressed source is deleted after a successful compression; a failed
    /// deletion is reported as a StnException.
    /// </summary>
    private bool m_deleteSourceAfterCompress;

    // helper classes
    private MediaAutoStarter m_autoStarter;

    // just for internals
    private string m_linkBeforeMove;

    /// <summary>
    /// L_Init dereferences m_trbPosition and m_tsLblPosLen without null checks, so both must
    /// already exist once the base constructor has run.
    /// </summary>
    public MediaDevice()
      : base() {
        L_Init();        
    }

    /// <summary>
    /// Disposes the container from AddControls, then lets the base class dispose the rest.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Kategorie: Init
    /// <summary>
    /// Sets identity and builds the templates, compressor and controller. It then sizes the toolbar
    /// items and shows the empty position label. Setting CurrentVideoIType last creates the first
    /// video container: the setter builds one whenever none exists, even when the type is
    /// unchanged.
    /// </summary>
    private void L_Init() {
      Name = "twMDevice";
      Text = CXResMan.RM.GetString("tWinMDevTitle");

      ImageName = "imIcoTwinMediaPlayer#it#";

      m_mPlayer = null;
      m_stnAudioRecFolder = "";

      InitStatusBarTemplate();

      m_fileCompressor = new FileCompressor(STN_CMPR_NAME, STN_CMPR_EXT, STN_DECMPR_EXT);

      m_mediaController = new MediaController(STN_MEDIACTL_NAME);
      
      CalcToolBarControlSizes();
      // Both values are -1, so position and length each show '- - -' until a player reports.
      RefreshTsInfoLabel(-1, -1, true, true);

      HasUtilFocusElement = true;
      CurrentVideoIType = MediaInterfaceType.WMP;
    }

    /// <summary>
    /// Builds both composite format strings from resource labels. The size placeholder uses a
    /// grouping pattern with no decimals, so the KB value appears as a whole number.
    /// </summary>
    private void InitStatusBarTemplate() {
      StringBuilder sb = new StringBuilder();
      sb.Append(CXResMan.RM.GetString("ctlMDevFileTypeLbl"));
      sb.Append(" {0}  ");

      sb.Append(CXResMan.RM.GetString("ctlCxLnkFileSizeLbl"));
      sb.Append(" {1:###,###,##0} KB  ");

      sb.Append(CXResMan.RM.GetString("ctlCxLnkFileLChaLbl"));
      sb.Append(" {2}");
      m_statusBarTemplate = sb.ToString();

      // Clears the builder for the short template, whose placeholders are renumbered from 0
      // because it has no file type field.
      sb.Length = 0;

      sb.Append(CXResMan.RM.GetString("ctlCxLnkFileSizeLbl"));
      sb.Append(" {0:###,###,##0} KB  ");

      sb.Append(CXResMan.RM.GetString("ctlCxLnkFileLChaLbl"));
      sb.Append(" {1}");
      m_shortStatusBarTemplate = sb.ToString();
    }    
    #endregion Kategorie: Init
    
    #region Kategorie: UIAssembler
    /// <summary>
    /// Only the component container is created here; the video container is added to MainPanel
    /// later by CurrentVideoIType.
    /// </summary>
    protected override void AddControls() {
      components = new System.ComponentModel.Container();
    }

    /// <summary>
    /// The trackbar is docked at the top of ToolBarPanel. CalcToolBarControlSizes later sets its
    /// height and makes the panel end at its bottom edge.
    /// </summary>
    protected override void AddToolBarControls() {
      m_trbPosition = new CXTrackbar();
      m_trbPosition.Dock = DockStyle.Top;
      // Changes caused by user input go to TrackBar_ValueChangedByInput, which seeks the player.
      m_trbPosition.ValueChangedByInputEvent += new EventHandler(TrackBar_ValueChangedByInput);
      m_trbPosition.ToolTipText = CXResMan.RM.GetString("ctlMDevSearchbarTxt");
      SetTrackBarImage();

      ToolBarPanel.Controls.Add(m_trbPosition);
    }

    /// <summary>
    /// Creates the position/length label and places it right after the Loop command, which is found
    /// by the generated item name 'ts_cmdMDevLoop'. If no such item exists, the index stays 0 and
    /// the label goes first.
    /// </summary>
    protected override void CustomizeToolBar() {
      m_tsLblPosLen = new ToolStripLabel();
      m_tsLblPosLen.Name = "ts_" + "lblPosLen";
      m_tsLblPosLen.Text = EMPTY_POS_LBL;
      // AutoSize is off, so the width set by CalcPosTsItemWidth is kept while the text changes.
      m_tsLblPosLen.AutoSize = false;
      m_tsLblPosLen.ToolTipText = CXResMan.RM.GetString("ctlMDevPosLenLbl");

      int optIdx = 0;
      string refItemName = "ts_" + "cmdMDev" + CmdType.Loop.ToString();
      for (int i = 0; i < MainToolBar.Items.Count; i++) {
        if (MainToolBar.Items[i].Name == refItemName) {
          optIdx = i + 1;
          break;
        }
      }
      // Inserting at i + 1 places the label directly to the right of the Loop item.
      MainToolBar.Items.Insert(optIdx, m_tsLblPosLen);
    }

    /// <summary>
    /// Applies the theme background to the main panel and redraws the trackbar. Called after
    /// restoreState and on theme changes; each target is checked for null first.
    /// </summary>
    private void SetUIColors() {
      if (MainPanel != null) {
        MainPanel.BackColor = CXUITheme.Colors.MediaDevice.Value;
      }
      if (m_trbPosition != null) {
        m_trbPosition.RefreshDesign();
      }
    }
    #endregion Kategorie: UIAssembler

    #region Kategorie: UIAssembler - Structure Support Methods
    /// <summary>
    /// The four Init methods create the command objects first. Only then can the same instances be
    /// added to the menu group and synchronised with the current player state.
    /// </summary>
    protected override void InitCommands() {
      InitMainCmdGrp();
      InitPosCtlCmds();
      InitCompressionCmdGrp();
      InitDisplayFormatCmdGrp();

      CXCommandGroup cc = new CXCommandGroup("mainMnuCtls", false, false);
      cc.add(m_cmdStart);
      cc.add(m_cmdStop);
      cc.add(m_cmdPause);
      cc.add(m_cmdRecord);
      cc.add(m_cmdAutoStart);
      cc.add(m_cmdLoop);
      MainCmdCtlGroup.add(cc);

      // Sets the initial enabled and checked states; with no player yet this takes the
      // SyncCmdsNoPlayer path.
      SyncCommands();
    }

    private void InitMainCmdGrp() {
      CXCommandGroup cc = new CXCommandGroup("contCtls", false, false);

      // The preferences entry opens the AV player page and shows as text only.
      PreferencesPageCmd ppc = new PreferencesPageCmd("PgAVPlayer");
      ppc.DisplayStyle = ToolStripItemDisplayStyle.Text;
      cc.add(ppc);

      m_cmdStart = new CmdSimple(this, "imIcoMPlayerStart#it#", CmdType.Start);
      cc.add(m_cmdStart);
      m_cmdStop = new CmdSimple(this, "imIcoMPlayerStop#it#", CmdType.Stop);
      cc.add(m_cmdStop);
      m_cmdPause = new CmdSimple(this, "imIcoMPlayerPause#it#", CmdType.Pause);
      cc.add(m_cmdPause);
      m_cmdRecord = new CmdRecord(this);
      cc.add(m_cmdRecord);
      m_cmdAutoStart = new CmdAutoStart(this);
      cc.add(m_cmdAutoStart);
      m_cmdLoop = new CmdSimple(this, "imIcoMPlayerLoop#it#", CmdType.Loop);
      cc.add(m_cmdLoop);

      ToolBarCmdCtlGroup.add(cc);
    }

    private void InitPosCtlCmds() {
      // Kept in a field. It holds jump-to-start, four winding commands and jump-to-end, and
      // SyncCmdsWithPlayer enables all six from the player's CanWind.
      m_cmdGrpNavControls = new CXCommandGroup("posCtls", false, false);

      m_cmdToStart = new CmdSimple(this, "imIcoMPlayerToStart#it#", CmdType.ToStart);
      m_cmdGrpNavControls.add(m_cmdToStart);

      m_cmdFastBackward = new CmdPosMove(this, "cmdFBw", "cmdMDevFastBwTxt", "imIcoMPlayerFastBw#it#", false, true);
      m_cmdGrpNavControls.add(m_cmdFastBackward);

      m_cmdBackward = new CmdPosMove(this, "cmdBackward", "cmdMDevBackwardTxt", "imIcoMPlayerBackward#it#", false, false);
      m_cmdGrpNavControls.add(m_cmdBackward);

      m_cmdForward = new CmdPosMove(this, "cmdForward", "cmdMDevForwardTxt", "imIcoMPlayerForward#it#", true, false);
      m_cmdGrpNavControls.add(m_cmdForward);

      m_cmdFastForward = new CmdPosMove(this, "cmdFFw", "cmdMDevFastFwTxt", "imIcoMPlayerFastFw#it#", true, true);
      m_cmdGrpNavControls.add(m_cmdFastForward);

      m_cmdToEnd = new CmdSimple(this, "imIcoMPlayerToEnd#it#", CmdType.ToEnd);
      m_cmdGrpNavControls.add(m_cmdToEnd);

      ToolBarCmdCtlGroup.add(m_cmdGrpNavControls);
    }

    /// <summary>
    /// SyncCmdsWithPlayer enables Compress only for a recorder and Decompress only for an audio
    /// player, each also requiring a matching link extension.
    /// </summary>
    private void InitCompressionCmdGrp() {
      CXCommandGroup cc = new CXCommandGroup("dispFmtCtls", false, false);

      m_cmdCompress = new CmdSimple(this, "imIcoCompress#it#", CmdType.Compress);
      cc.add(m_cmdCompress);
      m_cmdDecompress = new CmdSimple(this, "imIcoUncompress#it#", CmdType.Decompress);
      cc.add(m_cmdDecompress);

      ToolBarCmdCtlGroup.add(cc);
    }

    /// <summary>
    /// restoreState checks one of the three, and SyncCmdsWithPlayer enables them only while the
    /// player is a video player.
    /// </summary>
    private void InitDisplayFormatCmdGrp() {
      CXCommandGroup cc = new CXCommandGroup("dispFmtCtls", false, true);
      cc.AllowAllUp = false;

      m_cmdDispFmt4_3 = new CmdDispFmt(this, "cmdDFmt4_3", "cmdMDevDFmt4_3Txt", "imIcoMPlayerDFmt4_3#it#", CXVideoDisplayFormat.F4_3);
      cc.add(m_cmdDispFmt4_3);

      m_cmdDispFmt16_9 = new CmdDispFmt(this, "cmdDFmt16_9", "cmdMDevDFmt16_9Txt", "imIcoMPlayerDFmt16_9#it#", CXVideoDisplayFormat.F16_9);
      cc.add(m_cmdDispFmt16_9);

      m_cmdDispFmtVar = new CmdDispFmt(this, "cmdDFmtVar", "cmdMDevDFmtVarTxt", "imIcoMPlayerDFmtVar#it#", CXVideoDisplayFormat.Variable);
      cc.add(m_cmdDispFmtVar);

      ToolBarCmdCtlGroup.add(cc);
    }

    /// <summary>
    /// Each entry is one leading marker character followed by a toolbar item name. The names match
    /// items built here; for example 'nts_lblPosLen' refers to the label named 'ts_lblPosLen' in
    /// CustomizeToolBar.
    /// </summary>
    protected override string[] StnVisToolBarItems {
      get {
        return new string[] { "ots_cmdPrefPageSelect",
                                      "nts_cmdMDevStart",
                                      "nts_cmdMDevStop",
                                      "+ts_cmdMDevPause",
                                      "+ts_cmdMediaDevRecord",
                                      "-ts_cmdMediaDevAutoStart",
                                      "-ts_cmdMDevLoop",
                                      "nts_lblPosLen",
                                      "-ts_sepAddNav",
                                      "-ts_cmdMDevToStart",
                                      "-ts_cmdFBw",
                                      "-ts_cmdBackward",
                                      "-ts_cmdForward",
                                      "-ts_cmdFFw",
                                      "-ts_cmdMDevToEnd",
                                      "-ts_sepCompr",
                                      "-ts_cmdMDevCompress",
                                      "-ts_cmdMDevDecompress",
                                      "-ts_sepDFmt",
                                      "-ts_cmdDFmt4_3",
                                      "-ts_cmdDFmt16_9",
                                      "-ts_cmdDFmtVar",
                                      "-ts_sepStatBar",
                                      "-ts_cmdSB"
        };
      }
    }
    #endregion Kategorie: UIAssembler - Structure Support Methods

    #region Kategorie: Properties/Settings-Handling    
    /// <summary>
    /// Values are stored under the parent path extended by this panel's Name, so each panel keeps
    /// its own settings. The compressor, controller and auto starter then save under the same path.
    /// </summary>
    public override void saveState(ArrayList al, ICXPropStorage propStore) {
      base.saveState(al, propStore);

      ArrayList myAL = new ArrayList(al);
      myAL.Add(Name);

      propStore.setPropertyValue(myAL, "StopToStart", m_stopToStart);
      propStore.setPropertyValue(myAL, "ShortStep", m_shortStep);
      propStore.setPropertyValue(myAL, "LongStep", m_longStep);
      propStore.setPropertyValue(myAL, "VDispFmt", m_videoDisplayFormat);

      string lastAudioQ = m_cmdRecord.GetCurrentQuality();
      // An empty quality is not written, so a quality stored earlier is kept.
      if (!String.IsNullOrEmpty(lastAudioQ)) {
        propStore.setPropertyValue(myAL, "LastAudioQ", lastAudioQ);
      }
      propStore.setPropertyValue(myAL, "StnAudioRecFolder", m_stnAudioRecFolder);
      propStore.setPropertyValue(myAL, "ShowSaveDlg", m_showSaveDialog);
      propStore.setPropertyValue(myAL, "ShowMilliSecs", m_showMilliSecs);

      // Stored by name; restoreState parses it back with StringToEnum.
      propStore.setPropertyValue(myAL, "ComprMode", m_comprMode.ToString());
      propStore.setPropertyValue(myAL, "ComprDelSrc", m_deleteSourceAfterCompress);

      propStore.setPropertyValue(myAL, "DoAutoStart", m_cmdAutoStart.Checked);

      m_fileCompressor.saveState(myAL, propStore);
      m_mediaController.saveState(myAL, propStore);
      // m_autoStarter exists only after restoreState has run.
      m_autoStarter.saveState(myAL, propStore);
    }

    /// <summary>
    /// Reads each setting with a default and routes the step lengths, the millisecond display and
    /// the folder through their validating paths. It also creates the MediaAutoStarter that
    /// saveState, PrepareForNewLink and CoreSetFile use.
    /// </summary>
    public override void restoreState(ArrayList al, ICXPropStorage propStore) {
      base.restoreState(al, propStore);

      ArrayList myAL = new ArrayList(al);
      myAL.Add(Name);

      m_stopToStart = propStore.getPropertyValue(myAL, "StopToStart", STN_STOP_TO_START_STATE);
      // The setters replace out-of-range stored values with the defaults, so a stored ShortStep of
      // 50 becomes 1000, and they push accepted values to the trackbar.
      ShortStepLength = propStore.getPropertyValue(myAL, "ShortStep", STN_LENGTH_SHORTSTEP);
      LongStepLength = propStore.getPropertyValue(myAL, "LongStep", STN_LENGTH_LONGSTEP);

      // Any stored text other than 'F4_3' or 'F16_9' selects Variable. The matching command is
      // checked directly, not through VideoDisplayFormat.
      string vDispFmt = propStore.getPropertyValue(myAL, "VDispFmt", "F4_3");
      if (vDispFmt.Equals("F4_3")) {
        m_videoDisplayFormat = CXVideoDisplayFormat.F4_3;
        m_cmdDispFmt4_3.Checked = true;
      }
      else if (vDispFmt.Equals("F16_9")) {
        m_videoDisplayFormat = CXVideoDisplayFormat.F16_9;
        m_cmdDispFmt16_9.Checked = true;
      } else {
        m_videoDisplayFormat = CXVideoDisplayFormat.Variable;
        m_cmdDispFmtVar.Checked = true;
      }

      // The first quality offered by the record command is the default; null becomes empty so that
      // SetQuality always gets a string.
      string defValue = m_cmdRecord.GetQuality(0);
      if (defValue == null) {
        defValue = "";
      }
      string lastAudioQ = propStore.getPropertyValue(myAL, "LastAudioQ", defValue);
      m_cmdRecord.SetQuality(lastAudioQ);

      // A stored folder that fails validation falls back to empty, which the getter maps to the
      // default folder.
      string val = propStore.getPropertyValue(myAL, "StnAudioRecFolder", "");
      if (String.IsNullOrEmpty(val)) {
        m_stnAudioRecFolder = "";
      }
      else {
        SilentSetStnAudioRecFolder(val);
      }

      m_showSaveDialog = propStore.getPropertyValue(myAL, "ShowSaveDlg", false);
      ShowMilliseconds = propStore.getPropertyValue(myAL, "ShowMilliSecs", false);

      // An unparseable mode name falls back to Manual.
      string s = propStore.getPropertyValue(myAL, "ComprMode", CompressMode.Manual.ToString());
      m_comprMode = CXStringUtil.StringToEnum<CompressMode>(s, CompressMode.Manual);
      m_deleteSourceAfterCompress = propStore.getPropertyValue(myAL, "ComprDelSrc", STN_COMPR_DELSRC);

      // Restored as a plain checked state; the auto starter itself is created just below.
      m_cmdAutoStart.Checked = propStore.getPropertyValue(myAL, "DoAutoStart", false);

      m_fileCompressor.restoreState(myAL, propStore);
      m_mediaController.restoreState(myAL, propStore);

      // A new auto starter is made on every restore, bound to the form found at that moment.
      // FindForm returns null while the panel is on no form.
      Form mainForm = FindForm();
      m_autoStarter = new MediaAutoStarter(this, mainForm);
      m_autoStarter.restoreState(myAL, propStore);

      SetUIColors();
    }

    /// <summary>
    /// Used on restore. On failure the folder stays empty, which the getter maps to the default,
    /// and the exception goes to L_Ignore instead of being shown.
    /// </summary>
    private void SilentSetStnAudioRecFolder(string aValue) {
      try {
        EnsureValidStnAudioRecFolder(aValue);
        m_stnAudioRecFolder = aValue;
      }
      catch (Exception e) {
        m_stnAudioRecFolder = "";
        CXWAUtil.L_Ignore(e);
      }
    }

    /// <summary>
    /// When a player exists and reports CanPause, the user must confirm the move, and No cancels it
    /// by returning false. Otherwise the current link is remembered and cleared before the move.
    /// </summary>
    public override bool l_beforeMove(CXMultiTileWin aTargetMTWin, int aTargetIndex) {
      bool retVal = true;
      m_linkBeforeMove = null;

      if (m_mPlayer != null) { 
        if (m_mPlayer.CanPause) {
          CXDialogResult result = CXMessageBox.ShowMessage((string)null, CXIconType.None, CXResMan.RM.GetString("msgStopAVPlayerQ"), CXResMan.RM.GetString("msgStopAVPlayerEX"),
                                                                     CXMessageType.YesNo, false, (string)null, (ICXHelpTopic)new CXHelpAttribute("hdlgMDevAuStopBefMove"), CXDefaultButton.Btn1);
          if (result.DlgResult == DialogResult.No) return false;
        }

        // l_afterMove sets this link again, with the current connection flag.
        m_linkBeforeMove = CurrentLinkName;
        SetLink(null, false);
      }

      return retVal;
    }

    /// <summary>
    /// Acts only if l_beforeMove cleared a link; the remembered link is null when no player was
    /// set.
    /// </summary>
    public override void l_afterMove() {
      if (m_linkBeforeMove != null) {
        SetLink(m_linkBeforeMove, Connected);
      }
    } 
    #endregion Kategorie: Properties/Settings-Handling

    #region Kategorie: PropertyAccess
    /// <summary>
    /// Without a player or file name, a fixed label is returned. Otherwise the file size in KB,
    /// plus 0.5 before the no-decimals format, and the local last write time fill the short
    /// template. The full template is used when the player supplies file specs.
    /// </summary>
    protected override string GetStatusBarText() {
      if (m_mPlayer == null || String.IsNullOrEmpty(m_mPlayer.FileName)) {
        return CXResMan.RM.GetString("ctlCxLnkNoFileLbl");
      } else {
        string lastWrite = CXDateTime.FormatDateTimeForCurrCulture(CXWAUtil.GetLocalTimeFromUtc(CurrFileLastWrite));
        string playerFileSpecs = m_mPlayer.FileSpecsInfo;

        if (String.IsNullOrEmpty(playerFileSpecs)) {
          return String.Format(m_shortStatusBarTemplate, CurrFileLength / 1024 + 0.5, lastWrite);
        }
        else {
          return String.Format(m_statusBarTemplate, playerFileSpecs, CurrFileLength / 1024 + 0.5, lastWrite);
        }
      }
    }    

    /// <summary>
    /// The slider is half the toolbar height but at least 14, so a 24-pixel toolbar gives 14 and a
    /// 40-pixel one gives 20. The panel then ends exactly at the slider's bottom.
    /// </summary>
    protected override void CalcToolBarControlSizes() {
      CXTSUtil.SetItemPadding(MainToolBar, null);
      int sliderHeight = MainToolBar.Height / 2;
      sliderHeight = Math.Max(sliderHeight, 14);

      m_trbPosition.Height = sliderHeight;
      ToolBarPanel.Height = m_trbPosition.Bottom;
      CalcPosTsItemWidth();
    }

    /// <summary>
    /// Measures a worst-case text so the width need not change during playback. 9999999 ms formats
    /// as 02:46:39, or 02:46:39.999 with milliseconds, and the label gets that width plus a third
    /// of its height.
    /// </summary>
    private void CalcPosTsItemWidth() {
      if(m_tsLblPosLen != null) {
        using (Graphics g = CreateGraphics()) {
          string testString = GetTimeSpanAsText(9999999);
          testString = String.Format(POS_LEN_FORMAT, testString, testString);
          Size size = TextRenderer.MeasureText(g, testString, m_tsLblPosLen.Font);
          m_tsLblPosLen.Width = size.Width + m_tsLblPosLen.Height / 3;
        }
      }
    }

    protected override int PaddingExtend {
      get { return 0; }
    }

    protected override bool StnToolBarVisibility {
      get { return true; }
    }

    /// <summary>
    /// Adds an extension test to the base result. A non-empty link is suitable only if the
    /// controller has a device for its extension, such as '.wav' for 'x.wav'; an empty link keeps
    /// the base result.
    /// </summary>
    protected override bool IsSuitableFor(string aFullLinkName) {
      bool isSuitable = base.IsSuitableFor(aFullLinkName);

      if (isSuitable) {
        if (!String.IsNullOrEmpty(aFullLinkName)) {
          FileInfo fileInfo = new FileInfo(aFullLinkName);
          isSuitable = m_mediaController.HasDeviceForExtension(fileInfo.Extension);
        }
      }
      return isSuitable;
    }
    #endregion Kategorie: PropertyAccess

    #region Kategorie: Functionality
    /// <summary>
    /// Retargets or replaces the player for a new file, then refreshes commands and the status bar,
    /// and triggers auto start when its command is checked.
    /// </summary>
    protected override void CoreSetFile(string aFileName) {
      try {
        if (m_mPlayer != null) {
          // A compatible player is stopped if it can stop, then given the new file. Otherwise it
          // is unregistered and disposed, leaving m_mPlayer null for the block below.
          if (m_mediaController.IsCompatiblePlayer(m_mPlayer, aFileName)) {
            if (m_mPlayer.CanStop) {
              m_mPlayer.Stop();
            }
            m_mPlayer.FileName = aFileName;
          }
          else {
            DisconnectInnerPlayer();
          }
        }
        // A new device is requested only for a non-empty name on a form; a null result leaves the
        // panel without a player.
        if (m_mPlayer == null && !String.IsNullOrEmpty(aFileName)) {
          Form mainForm = FindForm();
          if (mainForm != null) {
            SetMPlayer(m_mediaController.GetDeviceForFile(mainForm, aFileName));
            if (m_mPlayer != null) {
              m_mPlayer.FileName = aFileName;
            }
          }
        }

        SyncCommands();
        RefreshStatusBar();

        if (m_cmdAutoStart.Checked) {
          m_autoStarter.DoAutoStart();
        }
      }
      catch (FileNotFoundException e) {
        DisconnectInnerPlayer();
        SyncCommands();
        RefreshStatusBar();
        throw e;
      }
    }

    /// <summary>
    /// A pending auto start is aborted before the base switches links, so it is stopped before the
    /// new link is set.
    /// </summary>
    protected override void PrepareForNewLink() {
      if (m_cmdAutoStart.Checked) {
        m_autoStarter.Abort();
      }
      base.PrepareForNewLink();
    }

    /// <summary>
    /// Called after setup, after link changes and on every device state event, so command states
    /// always reflect the current player or its absence.
    /// </summary>
    protected override void SyncCommands() {
      if (m_mPlayer == null) {
        SyncCmdsNoPlayer();
      } else {
        SyncCmdsWithPlayer();
      }
    }

    /// <summary>
    /// Out-of-range values are replaced by the default rather than clamped to the nearest bound: 50
    /// and 5000 both become 1000, while 250 is kept. Only an actual change reaches the player and
    /// the trackbar's SmallStep.
    /// </summary>
    public int ShortStepLength {
      get { return m_shortStep; }
      set {
        int newValue = value;
        if (newValue < STN_LENGTH_SHORTSTEP_MIN || newValue > STN_LENGTH_SHORTSTEP_MAX) {
          newValue = STN_LENGTH_SHORTSTEP;
        }
        if (m_shortStep != newValue) {
          m_shortStep = newValue;
          if (m_mPlayer != null) {
            m_mPlayer.ShortStep = newValue;
          }
          if (m_trbPosition != null) {
            m_trbPosition.SmallStep = newValue;
          }
        }
      }
    }

    /// <summary>
    /// Same rule with 5000..60000 and default 10000; an accepted change goes to the player and to
    /// the trackbar's LargeStep.
    /// </summary>
    public int LongStepLength {
      get { return m_longStep; }
      set {
        int newValue = value;
        if (newValue < STN_LENGTH_LONGSTEP_MIN || newValue > STN_LENGTH_LONGSTEP_MAX) {
          newValue = STN_LENGTH_LONGSTEP;
        }
        if (m_longStep != newValue) {
          m_longStep = newValue;
          if (m_mPlayer != null) {
            m_mPlayer.LongStep = newValue;
          }
          if (m_trbPosition != null) {
            m_trbPosition.LargeStep = newValue;
          }
        }
      }
    }

    /// <summary>
    /// Only a change is pushed to the player; a new player gets the value in SetMPlayer.
    /// </summary>
    public bool StopToStart {
      get { return m_stopToStart; }
      set {
        if (m_stopToStart != value) {
          m_stopToStart = value;
          if (m_mPlayer != null) {
            m_mPlayer.StopToStart = value;
          }
        }
      }
    }

    /// <summary>
    /// The getter maps empty to the default folder name. The setter validates non-empty values
    /// before storing them, so a throw keeps the old value. Any change forgets the last dialog
    /// folder, so the next dialog save starts from the standard folder.
    /// </summary>
    public string StnAudioRecFolder {
      get {
        if (String.IsNullOrEmpty(m_stnAudioRecFolder)) {
          return STN_AUDIOREC_FOLDER;
        }
        return m_stnAudioRecFolder;
      }
      set {
        if (m_stnAudioRecFolder != value) {
          if (String.IsNullOrEmpty(value)) {
            m_stnAudioRecFolder = "";
          }
          else {
            EnsureValidStnAudioRecFolder(value);
            m_stnAudioRecFolder = value;
          }
          m_lastCustAudioRecFolder = null;
        }
      }
    }

    /// <summary>
    /// The raw stored value, empty when the default applies, unlike StnAudioRecFolder, which never
    /// returns empty.
    /// </summary>
    internal string CoreAudioRecFolder {
      get { return m_stnAudioRecFolder; }
    }

    /// <summary>
    /// Delegates the check to AppConnector and passes the resource key of the error message to use.
    /// </summary>
    internal void EnsureValidStnAudioRecFolder(string aValue) {
      AppConnector.Inst.EnsureValidStnLinkFileFolder(aValue, "msgErrARecStnFolderValidation");
    }

    public bool ShowSaveDialog {
      get { return m_showSaveDialog; }
      set { m_showSaveDialog = value; }
    }

    /// <summary>
    /// A change re-measures the label width for the longer or shorter format and reformats the last
    /// known position and length.
    /// </summary>
    public bool ShowMilliseconds {
      get { return m_showMilliSecs; }
      set {
        if (m_showMilliSecs != value) {
          m_showMilliSecs = value;
          CalcPosTsItemWidth();
          RefreshTsInfoLabel(m_currPos, m_currLen, true, true);
        }
      }
    }

    public MediaAutoStarter MediaAutoStarter {
      get { return m_autoStarter; }
    }

    public MediaController MediaController {
      get { return m_mediaController; }
    }

    /// <summary>
    /// Does nothing unless one of the four format lists differs. Then null lists become empty and
    /// the link is released. The video interface switches to the side with the longer video list,
    /// WMP on a tie such as both empty. Finally the lists are applied and the link is set again, so
    /// the controller picks a device using the new lists.
    /// </summary>
    internal void SetMediaConnectionPars(string newMciAudioFormats, string newMciVideoFormats,
                                              string newWmpAudioFormats, string newWmpVideoFormats) {
      bool dataChanged = m_mediaController.MciAudioFormats != newMciAudioFormats ||
                               m_mediaController.MciVideoFormats != newMciVideoFormats ||
                               m_mediaController.WmpAudioFormats != newWmpAudioFormats ||
                               m_mediaController.WmpVideoFormats != newWmpVideoFormats;
      if (dataChanged) {
        if (newMciAudioFormats == null) {
          newMciAudioFormats = "";
        }
        if (newMciVideoFormats == null) {
          newMciVideoFormats = "";
        }
        if (newWmpAudioFormats == null) {
          newWmpAudioFormats = "";
        }
        if (newWmpVideoFormats == null) {
          newWmpVideoFormats = "";
        }

        string currLinkBefore = CurrentLinkName;
        SetLink(null, false);

        if (newWmpVideoFormats.Length >= newMciVideoFormats.Length) {
          CurrentVideoIType = MediaInterfaceType.WMP;
        } else {
          CurrentVideoIType = MediaInterfaceType.MCI;
        }

        m_mediaController.MciAudioFormats = newMciAudioFormats;
        m_mediaController.MciVideoFormats = newMciVideoFormats;
        m_mediaController.WmpAudioFormats = newWmpAudioFormats;
        m_mediaController.WmpVideoFormats = newWmpVideoFormats;

        // If nothing was linked but the panel is connected, the link end of the current component
        // is fetched so the reconnect can still show a file.
        if (currLinkBefore == null && Connected) {
          currLinkBefore = AppConnector.Inst.GetLinkEndInCurrComp(true);
        }
        SetLink(currLinkBefore, Connected);        
      }
    }

    public FileCompressor FileCompressor {
      get { return m_fileCompressor; }
    }

    public CompressMode FileCompressMode {
      get { return m_comprMode; }
      set { m_comprMode = value; }
    }

    public bool DeleteSourceAfterCompress {
      get { return m_deleteSourceAfterCompress; }
      set { m_deleteSourceAfterCompress = value; }
    }

    /// <summary>
    /// Rebuilds the container when the type changes or none exists. Focus is moved off the old one
    /// if the panel holds focus, then the old one is removed and disposed. A hidden, fill-docked
    /// replacement from the controller is then added to MainPanel.
    /// </summary>
    private MediaInterfaceType CurrentVideoIType {
      get { return m_currVideoIType; }
      set {
        if (m_currVideoIType != value || m_videoContainer == null) {
          if (m_videoContainer != null) {
            if (ContainsFocus) {
              setInnerFocus();
            }
            MainPanel.Controls.Remove(m_videoContainer);
            m_videoContainer.Dispose();
            m_videoContainer = null;
          }
          m_currVideoIType = value;
          m_videoContainer = m_mediaController.GetNewVideoContainer(m_currVideoIType);
          m_videoContainer.Name = "videoCont";
          m_videoContainer.Size = new System.Drawing.Size(100, 100);
          m_videoContainer.TabStop = false;
          m_videoContainer.Visible = false;
          m_videoContainer.Dock = DockStyle.Fill;
          MainPanel.Controls.Add(m_videoContainer);
        }
      }
    }

    /// <summary>
    /// Maps each command type to a player call or to a recording or compression routine. Any
    /// exception is shown as a system error instead of propagating, and types not listed do
    /// nothing.
    /// </summary>
    public void Perform(CmdType aCmdType) {
      try{
        switch (aCmdType) {
        case CmdType.Start:
          m_mPlayer.Play();
          break;
        case CmdType.Stop:
          StopPlayer();
          break;
        case CmdType.Pause:
          m_mPlayer.Pause();
          break;
        case CmdType.Loop:
          m_mPlayer.PlayLoop();
          break;
        case CmdType.RecordNew:
          RecordAudio(CXRecordingMode.New);
          break;
        case CmdType.RecordOverwrite:
          RecordAudio(CXRecordingMode.Overwrite);
          break;
        case CmdType.RecordInsert:
          RecordAudio(CXRecordingMode.Insert);
          break;
        case CmdType.SaveDirty:
          SaveDirtyRecording();
          break;
        case CmdType.ToStart:
          m_mPlayer.MoveToStart();
          break;
        case CmdType.ToEnd:
          m_mPlayer.MoveToEnd();
          break;
        case CmdType.Compress:
          CompressCurrFile();
          break;
        case CmdType.Decompress:
          DecompressCurrFile();
          break;
        }
      }
      catch (Exception e) {
        CXMessageBox.ShowSysExceptionError(e);
      }
    }

    /// <summary>
    /// Winding in either direction and speed goes to the player; errors are shown, not rethrown.
    /// </summary>
    public void PerformPosMove(bool forward, bool fast) {
      try {
        m_mPlayer.Wind(forward, fast);
      }
      catch (Exception e) {
        CXMessageBox.ShowSysExceptionError(e);
      }
    }

    /// <summary>
    /// A change is applied at once to a video player; other players ignore it until a video player
    /// is set.
    /// </summary>
    public CXVideoDisplayFormat VideoDisplayFormat {
      get { return m_videoDisplayFormat; }
      set {
        if (m_videoDisplayFormat != value) {
          m_videoDisplayFormat = value;
          ICXVideoPlayer videoPlayer = m_mPlayer as ICXVideoPlayer;
          if (videoPlayer != null) {
            videoPlayer.DisplayFormat = m_videoDisplayFormat;
          }
        }
      }
    }
    #endregion Kategorie: Functionality

    #region Kategorie: File Record
    /// <summary>
    /// Does nothing while recording. A recorder already present handles Overwrite and Insert on its
    /// current audio. A New request, or any request without a recorder, continues only if
    /// CheckForExistingLinkFile passes and a quality is selected.
    /// </summary>
    private void RecordAudio(CXRecordingMode aRecFormat) {
      ICXAudioRecorder audioRec = m_mPlayer as ICXAudioRecorder;

      if (audioRec != null && audioRec.Recording) {
        return;
      }

      if (audioRec != null && aRecFormat != CXRecordingMode.New) {
        audioRec.Record(aRecFormat);
        return;
      }
      //Otherwise, set up new audio record
      if (!AppConnector.Inst.CheckForExistingLinkFile()) return;

      audioRec = m_mPlayer as ICXAudioRecorder;
      string quality = m_cmdRecord.GetCurrentQuality();
      if (String.IsNullOrEmpty(quality)) {
        ShowMDevErrRecQualUndefMsg();
        return;
      }

      // When the current player cannot record, it is replaced by an MCI recorder; the old player
      // is unregistered and disposed first.
      if (audioRec == null) {
        Form mainForm = FindForm();
        if (mainForm != null) {
          DisconnectInnerPlayer();
          audioRec = m_mediaController.GetMciAudioRecorder(mainForm);
          SetMPlayer(audioRec);
        }
      }

      if (audioRec != null) {
        audioRec.NewAudio(quality);
        audioRec.Record(aRecFormat);
        // Until the recording is saved, the file label shows a message instead of a file name.
        SetFileLabel(CXResMan.RM.GetString("msgNoAudioFile"), true);
      }
    }

    private void ShowMDevErrRecQualUndefMsg() {
      CXMessageBox.ShowInputErrorMessage(CXResMan.RM.GetString("msgMDevErrRecQualUndef"), CXResMan.RM.GetString("msgMDevErrRecQualUndefH"),
                                                    (ICXHelpTopic)new CXHelpAttribute("hdlgMDevRecQual"));
    }

    /// <summary>
    /// Saves only a recorder that has stopped and holds unsaved data; every other case shows an
    /// input error.
    /// </summary>
    private void SaveDirtyRecording() {
      ICXAudioRecorder audioRec = m_mPlayer as ICXAudioRecorder;

      if (audioRec != null && !audioRec.Recording && audioRec.IsDirty) {
        SaveRecording();
      } else {
        CXMessageBox.ShowInputErrorMessage(CXResMan.RM.GetString("msgMDevNoDirtyRecData"), CXResMan.RM.GetString("msgMDevNoDirtyRecDataH"),
                                                      (ICXHelpTopic)null);
      }
    }

    /// <summary>
    /// Stopping an active recording also saves it through SaveRecording; a plain stop only stops.
    /// </summary>
    private void StopPlayer() {
      ICXAudioRecorder audioRec = m_mPlayer as ICXAudioRecorder;

      if (audioRec != null && audioRec.Recording) {
        m_mPlayer.Stop();
        SaveRecording();
      } else {
        m_mPlayer.Stop();
      }
    }

    /// <summary>
    /// Auto start is blocked while saving, since saving may set a new link and CoreSetFile
    /// auto-starts when checked. New recordings, or those with no current link, get a new file;
    /// others are saved over the linked file. Permission, media and app errors are shown, and the
    /// block is lifted in every case.
    /// </summary>
    private void SaveRecording() {
      ICXAudioRecorder audioRec = m_mPlayer as ICXAudioRecorder;
      if (audioRec != null) {
        try {
          m_autoStarter.BlockAutoStart = true;
          if (audioRec.CurrentRecordingFormat == CXRecordingMode.New || String.IsNullOrEmpty(CurrentLinkName)) {
            SaveNewRecFile();
          }
          else {
            CoreSaveAudio(CurrentLinkName, false);
          }
        }
        catch (SavePermException ex) {
          CXMessageBox.ShowMessage(ex.Message, ex.Explanation);
        }
        catch (CXMediaException ex) {
          CXMessageBox.ShowSysExceptionError(ex);
        }
        catch (StnException ex) {
          CXMessageBox.ShowAppExceptionError(ex);
        }
        finally {
          m_autoStarter.BlockAutoStart = false;
        }
      }
    }

    /// <summary>
    /// With the dialog, the last custom folder is used if it still passes EnsureValidTargetDir, and
    /// errors there are ignored; otherwise the standard folder under LinkFileDir is validated. The
    /// chosen file's permission is checked and its folder remembered. Without the dialog, the
    /// generated name goes into the standard folder and is checked directly. A cancelled dialog
    /// yields an empty name and nothing is saved.
    /// </summary>
    private void SaveNewRecFile() {
      string defFileName = GetNewRecFileName();
      string preparedStnPath = Path.Combine(ProjHandler.Inst.LinkFileDir, StnAudioRecFolder);
      string fileName = null;
      if (m_showSaveDialog) {
        bool mustEnsureTarget = true;
        if (!String.IsNullOrEmpty(m_lastCustAudioRecFolder)) {
          try {
            AppConnector.Inst.EnsureValidTargetDir(m_lastCustAudioRecFolder, false, sm_allowedSpecialFoldersForSave);
            preparedStnPath = m_lastCustAudioRecFolder;
            mustEnsureTarget = false;
          }
          catch (Exception ex) {
            CXWAUtil.L_Ignore(ex);
          }
        }
        if (mustEnsureTarget) {
          AppConnector.Inst.EnsureValidTargetDir(preparedStnPath, true, sm_allowedSpecialFoldersForSave);
        }

        fileName = IOHelper.GetFilePathFromDialog(preparedStnPath, defFileName, "dlgMediaDevARecSaveDlgTitle", "wav",
                                                     "dlgMediaDevARecSaveDlgFlt", true, new string[] { "wav" }, this);
        if (!String.IsNullOrEmpty(fileName)) {
          FileSaveCtlr.CheckFileSavePermission(fileName, true, sm_allowedSpecialFoldersForSave);
          FileInfo fileInfo = new FileInfo(fileName);
          m_lastCustAudioRecFolder = fileInfo.DirectoryName;
        }
      }
      else {
        fileName = Path.Combine(preparedStnPath, defFileName);
        FileSaveCtlr.CheckFileSavePermission(fileName, true, sm_allowedSpecialFoldersForSave);
      }

      if (!String.IsNullOrEmpty(fileName)) {
        CoreSaveAudio(fileName, true);
      }
    }

    /// <summary>
    /// Joins the prefix, the current local time formatted by FormatDateTimeExactForSorting and a
    /// fixed wav extension, which matches the dialog filter and STN_DECMPR_EXT.
    /// </summary>
    private string GetNewRecFileName() {
      StringBuilder sb = new StringBuilder();
      sb.Append(STN_AUDIOREC_FILEPREFIX);
      sb.Append(CXDateTime.FormatDateTimeExactForSorting(DateTime.Now));
      sb.Append('.');
      sb.Append("wav");

      return sb.ToString();
    }

    /// <summary>
    /// Saves under a wait cursor on the start window, refreshes the file data and status bar, then
    /// tries compression. A compression error is held back until the link is handled and only then
    /// rethrown.
    /// </summary>
    private void CoreSaveAudio(string aFileName, bool updateLink) {
      string compressedFileName = null;
      Exception excp = null;
      ICXAudioRecorder audioRec = m_mPlayer as ICXAudioRecorder;

      if (audioRec != null) {
        Form mainForm = CXWinApplication.CurrentApplication.StartWindow;

        mainForm.Cursor = Cursors.WaitCursor;
        try {
          if (!String.IsNullOrEmpty(aFileName)) {
            audioRec.Save(aFileName);

            // file length updated, maximum of new file is not yet set, because possible compression is normally after save
            RefreshFilePars(aFileName);
          }
          RefreshStatusBar();
        }
        finally {
          mainForm.Cursor = Cursors.Default;
        }
                
        try {
          compressedFileName = DoCompress(aFileName);
        }
        catch(Exception ex) {
          excp = ex;
        }
      }
      // A successful compression has already linked the compressed file inside DoCompress, so the
      // saved file is linked only when no compressed name came back and updateLink is set.
      if (String.IsNullOrEmpty(compressedFileName) && updateLink) {
        SetLinkEndInCurrComp(aFileName);
      }

      if (excp != null) {
        throw excp;
      }
    }

    /// <summary>
    /// Returns null when compression is unavailable, the mode is Manual, or the user declines in
    /// Query mode. On success the compressed file becomes the link end before the source is
    /// deleted, so a failed deletion still leaves the new link.
    /// </summary>
    private string DoCompress(string aFileName) {
      string compressedFileName = null;

      if (m_fileCompressor.CanCompress) {
        bool performCompression = false;
        if (m_comprMode == CompressMode.Query) {
          string explanation = CXResMan.RM.GetString("msgMDevComprQueryHnt");
          explanation = explanation + "\n\n" + aFileName;
          CXDialogResult  result = CXMessageBox.ShowMessage(CXIconType.Question, CXResMan.RM.GetString("msgMDevComprQuery"), explanation,
                                          CXMessageType.YesNo, (ICXHelpTopic)null);

          performCompression = (result.DlgResult == DialogResult.Yes);
        }
        if (performCompression || m_comprMode == CompressMode.Auto) {
          compressedFileName = InvokeFileCompressor(aFileName, true);
          if (!String.IsNullOrEmpty(compressedFileName)) {
            SetLinkEndInCurrComp(compressedFileName);
            DeleteCompressionSourceFile(aFileName);
          }
        }
      }

      return compressedFileName;
    }

    /// <summary>
    /// A deletion failure is wrapped into a StnException whose explanation holds the file name and
    /// the system message.
    /// </summary>
    private void DeleteCompressionSourceFile(string aFileName) {
      if (m_deleteSourceAfterCompress) {
        try {
          FileInfo fileInfo = new FileInfo(aFileName);
          fileInfo.Delete();
        }
        catch (Exception e) {
          string explanation = CXResMan.RM.GetString("msgMDevErrComprSrcDelHnt");
          explanation = String.Format(explanation, aFileName);
          explanation = explanation + "\n\n" + e.Message; 

          throw new StnException(CXResMan.RM.GetString("msgMDevErrComprSrcDel"), explanation, (ICXHelpTopic)null);
        }
      }
    }
    #endregion Kategorie: File Record

    #region Kategorie: Compression/Decompression
    /// <summary>
    /// Compresses the linked file when its extension qualifies and links the result. The source is
    /// deleted only when it lies under the project's LinkFileDir and deletion is enabled, so files
    /// linked from elsewhere are kept. App errors are shown here; other exceptions reach Perform.
    /// </summary>
    private void CompressCurrFile() {
      if (m_fileCompressor.IsCompressible(CurrentLinkExt)) {      
        try {
          string aFileName = CurrentLinkName;
          string compressedFileName = InvokeFileCompressor(aFileName, true);
          if (!String.IsNullOrEmpty(compressedFileName)) {
            SetLinkEndInCurrComp(compressedFileName);
            if (CXIOUtils.IsPathASubPathOf(aFileName, ProjHandler.Inst.LinkFileDir, true)) {
              DeleteCompressionSourceFile(aFileName);
            }
          }
        }
        catch (StnException e) {
          CXMessageBox.ShowAppExceptionError(e);
        }
      }
    }

    /// <summary>
    /// Same flow in the other direction, but the compressed source is always kept.
    /// </summary>
    private void DecompressCurrFile() {
      if (m_fileCompressor.IsDecompressible(CurrentLinkExt)) {
        try {
          string aFileName = CurrentLinkName;
          string decompressedFileName = InvokeFileCompressor(aFileName, false);
          if (!String.IsNullOrEmpty(decompressedFileName)) {
            SetLinkEndInCurrComp(decompressedFileName);
          }
        }
        catch (StnException e) {
          CXMessageBox.ShowAppExceptionError(e);
        }
      }    
    }

    /// <summary>
    /// Derives the target name by swapping the extension, such as x.wav to x.mp3 when compressing;
    /// an invalid path raises a StnException. If the target exists, the user must confirm replacing
    /// it, and No returns null without touching files. Otherwise the compressor runs under a wait
    /// cursor and its returned name is passed back.
    /// </summary>
    private string InvokeFileCompressor(string aLink, bool compress) {     
      string retVal = null;
      string dstFileName = null;

      try {
        string dstExt = compress ? m_fileCompressor.CompressedExt : m_fileCompressor.DecompressedExt;
        dstFileName = System.IO.Path.ChangeExtension(aLink, dstExt);
      }
      catch (System.ArgumentException) {
        throw new StnException("Argument error in file extension");
      }

      if (!String.IsNullOrEmpty(dstFileName)) {
        bool startLengthCalc = true;
        if (File.Exists(dstFileName)) {
          string explanation = CXResMan.RM.GetString("msgMDevComprReplFileH") + "\n\n" + dstFileName;
          CXDialogResult result = CXMessageBox.ShowMessage(CXIconType.Warning, CXResMan.RM.GetString("msgMDevComprReplFile"),
                                                                 explanation, CXMessageType.YesNo, (ICXHelpTopic)null);
          if (result.DlgResult == DialogResult.No) {
            startLengthCalc = false;
          }
        }

        if (startLengthCalc) {
          Form mainForm = CXWinApplication.CurrentApplication.StartWindow;

          mainForm.Cursor = Cursors.WaitCursor;
          try {
            if (compress) {
              retVal = m_fileCompressor.Compress(aLink);
            }
            else {
              retVal = m_fileCompressor.Decompress(aLink);
            }
          }
          finally {
            mainForm.Cursor = Cursors.Default;
          }
        }
      }

      return retVal;
    }
    #endregion Kategorie: Compression/Decompression

    #region Kategorie: Internals (incl. relation to Player/Recorder)
    /// <summary>
    /// Reads 0 without a player; a value set without a player is dropped.
    /// </summary>
    public int MediaPosition {
      get { 
        int retVal = 0; 
        if (m_mPlayer != null) { 
          retVal = m_mPlayer.Position; 
        } 
        return retVal;  
      }
      set { 
        if (m_mPlayer != null) { 
          m_mPlayer.Position = value; 
        } 
      }    
    }

    /// <summary>
    /// 0 without a player.
    /// </summary>
    public int MediaLength {
      get { 
        int retVal = 0; 
        if (m_mPlayer != null) { 
          retVal = m_mPlayer.Length; 
        }
        return retVal; 
      }
    }

    /// <summary>
    /// Everything is unchecked and disabled except Record. Record stays usable for a new recording
    /// while the panel is connected, new links are allowed, at least one quality exists and a
    /// component is selected.
    /// </summary>
    private void SyncCmdsNoPlayer() {
      m_cmdStart.Checked = false;
      m_cmdStart.setEnabled(false);
      m_cmdStop.Checked = false;
      m_cmdStop.setEnabled(false);
      m_cmdPause.Checked = false;
      m_cmdPause.setEnabled(false);
      m_cmdRecord.Checked = false;
      if (Connected) {
        bool enabled = NewLinkAllowed && m_cmdRecord.QualityCount > 0 && CurrentComponent != null;
        m_cmdRecord.setEnabled(enabled);
        m_cmdRecord.EnableRecCommands(false);
      } else {
        m_cmdRecord.setEnabled(false);
      }
      m_cmdLoop.Checked = false;
      m_cmdLoop.setEnabled(false);
      m_cmdToStart.setEnabled(false);
      m_cmdToEnd.setEnabled(false);
      m_cmdFastBackward.setEnabled(false);
      m_cmdFastForward.setEnabled(false);
      m_cmdBackward.setEnabled(false);
      m_cmdForward.setEnabled(false);
      m_trbPosition.Enabled = false;
      m_cmdCompress.setEnabled(false);
      m_cmdDecompress.setEnabled(false);
      m_cmdDispFmt4_3.setEnabled(false);
      m_cmdDispFmt16_9.setEnabled(false);
      m_cmdDispFmtVar.setEnabled(false);
    }

    /// <summary>
    /// Start shows as pressed only during normal play, not loop play, and stays enabled while
    /// pressed; Loop likewise stays enabled while looping. Winding, seeking, compression and
    /// display format follow the player's capabilities and the current link extension.
    /// </summary>
    private void SyncCmdsWithPlayer() {
      m_cmdStart.Checked = m_mPlayer.Playing && !m_mPlayer.InLoop;
      m_cmdStart.setEnabled(m_mPlayer.CanPlay || (m_mPlayer.Playing && !m_mPlayer.InLoop));
      m_cmdStart.ParentGroup.AllowAllUp = !m_mPlayer.Playing || m_mPlayer.InLoop;
      
      m_cmdStop.setEnabled(m_mPlayer.CanStop);
      
      m_cmdPause.Checked = m_mPlayer.Paused;
      m_cmdPause.setEnabled(m_mPlayer.CanPause);
      
      m_cmdLoop.Checked = m_mPlayer.InLoop;
      m_cmdLoop.setEnabled(m_mPlayer.CanLoop || m_mPlayer.InLoop);
      m_cmdLoop.ParentGroup.AllowAllUp = !m_mPlayer.InLoop;

      ICXAudioRecorder audioRec;
      // Recording needs new links to be allowed, a connection and a component. A plain player
      // enables Record only while not playing, so a new recording can replace it.
      if (NewLinkAllowed && Connected && CurrentComponent != null) {
        audioRec = m_mPlayer as ICXAudioRecorder;
        if (audioRec != null) {
          m_cmdRecord.Checked = audioRec.Recording;
          m_cmdRecord.setEnabled(audioRec.CanRecord || audioRec.Recording);
          m_cmdRecord.ParentGroup.AllowAllUp = !audioRec.Recording;
          m_cmdRecord.EnableRecCommands(audioRec.CanRecord);
        }
        else {
          m_cmdRecord.Checked = false;
          m_cmdRecord.setEnabled(!m_mPlayer.Playing);
          m_cmdRecord.EnableRecCommands(false);
        }
      }
      else {
        m_cmdRecord.Checked = false;
        m_cmdRecord.setEnabled(false);
        m_cmdRecord.ParentGroup.AllowAllUp = true;
      }

      bool canWind = m_mPlayer.CanWind;
      m_cmdToStart.setEnabled(canWind);
      m_cmdToEnd.setEnabled(canWind);
      m_cmdFastBackward.setEnabled(canWind);
      m_cmdFastForward.setEnabled(canWind);
      m_cmdBackward.setEnabled(canWind);
      m_cmdForward.setEnabled(canWind);
      m_trbPosition.Enabled = canWind;

      audioRec = m_mPlayer as ICXAudioRecorder;
      m_cmdCompress.setEnabled(audioRec != null && m_fileCompressor.IsCompressible(CurrentLinkExt));
      ICXAudioPlayer audioPlayer = m_mPlayer as ICXAudioPlayer;
      m_cmdDecompress.setEnabled(audioPlayer != null && m_fileCompressor.IsDecompressible(CurrentLinkExt));

      ICXVideoPlayer videoPlayer = m_mPlayer as ICXVideoPlayer;
      bool videoCmdsEnabled = videoPlayer != null;
      m_cmdDispFmt4_3.setEnabled(videoCmdsEnabled);
      m_cmdDispFmt16_9.setEnabled(videoCmdsEnabled);
      m_cmdDispFmtVar.setEnabled(videoCmdsEnabled);

    }

    /// <summary>
    /// Null just clears the field. A video player first gets the container for its interface type
    /// and then the display format. Every player then gets the stop behaviour and step lengths
    /// before its events are subscribed.
    /// </summary>
    private void SetMPlayer(ICXMMGen aPlayer) {
      m_mPlayer = aPlayer;

      if (m_mPlayer != null) {
        ICXVideoPlayer videoPlayer = m_mPlayer as ICXVideoPlayer;

        if (videoPlayer != null) {
          CurrentVideoIType = videoPlayer.InterfaceType;
          m_videoContainer.Visible = true;
          videoPlayer.DisplayControl = m_videoContainer;
          videoPlayer.DisplayFormat = m_videoDisplayFormat;
        }
        else { 
          m_videoContainer.Visible = false;
        }

        m_mPlayer.StopToStart = m_stopToStart;
        m_mPlayer.ShortStep = m_shortStep;
        m_mPlayer.LongStep = m_longStep;

        Register(m_mPlayer);
      }
    }

    /// <summary>
    /// Unsubscribes before disposing, so the panel no longer handles events from the old device,
    /// and moves focus out if needed. The video is hidden and the trackbar reset even when no
    /// player was set.
    /// </summary>
    private void DisconnectInnerPlayer() {
      if (m_mPlayer != null) {
        UnRegister(m_mPlayer);
        if (ContainsFocus) {
          setInnerFocus();          
        }

        m_mPlayer.Dispose();
        m_mPlayer = null;
      }

      m_videoContainer.Visible = false;
      m_trbPosition.Value = 0;
    }

    /// <summary>
    /// Position, length and state events feed OnPosChanged_Device, OnLenChanged_Device and
    /// OnStateChanged_Device.
    /// </summary>
    private void Register(ICXMMGen aMMDriver) {
      aMMDriver.PositionChangedEvent += new PositionChangedEventHandler(OnPosChanged_Device);
      aMMDriver.LengthChangedEvent += new LengthChangedEventHandler(OnLenChanged_Device);
      aMMDriver.StateChangedEvent += new StateChangedEventHandler(OnStateChanged_Device);
    }

    /// <summary>
    /// Removing newly created delegates works because C# delegates compare equal by target and
    /// method.
    /// </summary>
    private void UnRegister(ICXMMGen aMMDriver) {
      aMMDriver.PositionChangedEvent -= new PositionChangedEventHandler(OnPosChanged_Device);
      aMMDriver.LengthChangedEvent -= new LengthChangedEventHandler(OnLenChanged_Device);
      aMMDriver.StateChangedEvent -= new StateChangedEventHandler(OnStateChanged_Device);
    }

    /// <summary>
    /// Without a player, the position label is also reset to '- - -' for both parts.
    /// </summary>
    protected override void SetFileLabel(string aFileLabel, bool isMsg) {
      base.SetFileLabel(aFileLabel, isMsg);
      if (m_mPlayer == null) {
        RefreshTsInfoLabel(-1, -1, true, true);
      }
    }

    /// <summary>
    /// Updates only the flagged parts and keeps the other from earlier calls; negative values show
    /// '- - -'. For example, (83456, 0, true, false) sets the position to 00:01:23 and keeps the
    /// stored length text.
    /// </summary>
    private void RefreshTsInfoLabel(int aPos, int aLen, bool setPos, bool setLen) {
      if (setPos) {
        m_currPos = aPos;
        if (aPos >= 0) {
          m_currPosInfo = GetTimeSpanAsText(aPos);
        }
        else {
          m_currPosInfo = EMPTY_POS_LBL;
        }
      }
      if (setLen) {
        m_currLen = aLen;
        if (aLen >= 0) {
          m_currLengthInfo = GetTimeSpanAsText(aLen);
        }
        else {
          m_currLengthInfo = EMPTY_POS_LBL;
        }
      }    
      m_tsLblPosLen.Text = String.Format(POS_LEN_FORMAT, m_currPosInfo, m_currLengthInfo);
    }

    /// <summary>
    /// Treats the value as milliseconds and pads each part, so 83456 gives 00:01:23, or
    /// 00:01:23.456 with milliseconds on, and 5 ms shows as .005. Only the Hours component of the
    /// TimeSpan is used, and it does not include whole days.
    /// </summary>
    private string GetTimeSpanAsText(int aLength) {
      TimeSpan ts = TimeSpan.FromMilliseconds(aLength); 
      string text = null;
      if (m_showMilliSecs) {
        text = String.Format("{0:0#}:{1:0#}:{2:0#}.{3:00#}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds);
      }
      else {
        text = String.Format("{0:0#}:{1:0#}:{2:0#}", ts.Hours, ts.Minutes, ts.Seconds);
      }
      return text;
    }

    /// <summary>
    /// Picks the trackbar button images to match the icon style of sub-window toolbars.
    /// </summary>
    private void SetTrackBarImage() {
      CXIconStyle iconstyle = CXUITheme.ToolStrips.GetToolStripIconStyle(CXToolStripWinType.SubWin);

      // Classic -> default image
      if (iconstyle == CXIconStyle.Classic16) {
        m_trbPosition.ButtonImage = null;
        m_trbPosition.ButtonPressedImage = null;
      }
      else{
        m_trbPosition.ButtonImage = CXSystemDesign.GetBarToolStripImage("imIcoMPlayerTbBtnXP16");
        m_trbPosition.ButtonPressedImage = CXSystemDesign.GetBarToolStripImage("imIcoMPlayerTbBtnPrsXP16");
      }
    }

    /// <summary>
    /// Reapplies the panel and trackbar colours after the base has handled the theme change.
    /// </summary>
    protected override void OnThemeColorsChanged() {
      base.OnThemeColorsChanged();
      SetUIColors();
    }

    /// <summary>
    /// Keeps the trackbar button images in step with the toolbar icon style.
    /// </summary>
    protected override void OnIconStyleChanged_mainTB(object sender, EventArgs e) {
      base.OnIconStyleChanged_mainTB(sender, e);
      SetTrackBarImage();
    }
    #endregion Kategorie: Internals (incl. relation to Player/Recorder)

    #region Kategorie: Event Handling
    /// <summary>
    /// For a recorder sender, a position beyond the current maximum raises the maximum first, so
    /// Value stays in range while a recording grows. Only the position part of the label changes.
    /// </summary>
    private void OnPosChanged_Device(object sender, PositionChangedEventArgs pcea) {
      int newPos = pcea.Position;
      if (newPos > m_trbPosition.Maximum && sender is ICXAudioRecorder) {
        m_trbPosition.Maximum = newPos;
      }
      m_trbPosition.Value = pcea.Position;
      RefreshTsInfoLabel(newPos, 0, true, false);
    }

    /// <summary>
    /// Seeks the player to the value the user chose on the trackbar.
    /// </summary>
    private void TrackBar_ValueChangedByInput(object sender, EventArgs e) {
       m_mPlayer.Position = (int)m_trbPosition.Value;
    }

    /// <summary>
    /// Updates only the length text and the trackbar maximum; the shown position is kept.
    /// </summary>
    private void OnLenChanged_Device(object sender, LengthChangedEventArgs lcea) {
      RefreshTsInfoLabel(0, lcea.Length, false, true);
      m_trbPosition.Maximum = lcea.Length;
    }

    /// <summary>
    /// Every device state change re-evaluates all command states.
    /// </summary>
    private void OnStateChanged_Device(object sender, EventArgs ea) {
      SyncCommands();
    }
    #endregion Kategorie: Event Handling
  } // end of class
} // end of namespace
