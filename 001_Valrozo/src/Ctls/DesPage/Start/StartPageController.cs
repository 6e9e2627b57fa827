using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using WebException = System.Net.WebException;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

using Valrozo.Exc;
using Valrozo.Model;
using Valrozo.Net;
using Valrozo.CYREZA;
using Valrozo.CYREZA.PropStore;
using Valrozo.Main;

namespace Valrozo.Ctls.DesPage.Start {
  /// <summary>
  /// Summary description for StartPage.
  /// </summary>
  public class StartPageController {

    internal const int CYREZA_NEWSTBLREFR_MIN = 15;
    internal const int CYREZA_NEWSTBLREFR_MAX = 180;
    internal const int CYREZA_NEWSTBLREFR = 0;
    internal const int CYREZA_NEWSTBL_DL_ATTEMPTS_MIN = 1;
    internal const int CYREZA_NEWSTBL_DL_ATTEMPTS_MAX = 10;
    internal const int CYREZA_NEWSTBL_DL_ATTEMPTS = 3;
    internal const string CYREZA_NEWS_DIRNAME = "rss";
    internal const string CYREZA_NEWS_FILENAME = "main.rss";
    internal const string CYREZA_NEWS_FILENAME_TMP_EXT = "_t";

    public event FileDownloadCompletedEventHandler FileDownloadCompletedEvent;

    public event EventHandler NewsDownloadStateChangedEvent;

    private string               m_name;
    private ProjectsTableModel   m_projDataModel;
    private Project              m_currProj;
    private NewsTableModel       m_newsDataModel;
    private int                  m_newsTableRefresh;
    private System.Timers.Timer  m_timNewsTblRefr;
    private HttpDownload         m_newsDownloader;
    private string               m_newsURL;
    private int                  m_newsDownloadAttempts;
    private static string        sm_cxNewsUrl;

    public StartPageController() {
      L_Init();
    }

    public void L_Dispose() {
      RegisterCurrProject(null);
      if(m_projDataModel != null) {
        m_projDataModel.L_Dispose();
        m_projDataModel = null;
      }

      CloseNewsDownloader(true);
      CloseTimer();

      if(m_newsDataModel != null) {
        m_newsDataModel.L_Dispose();
        m_newsDataModel = null;
      }
    }

    private void CloseNewsDownloader(bool doWaitForBusy) {
      if(m_newsDownloader != null) {
        m_newsDownloader.DownloadCompleted -= new DownloadCompletedEventHandler(OnDownloadCompleted_newsTableDownloader);
        m_newsDownloader.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(OnDownloadProgressChanged_newsTableDownloader);
        if(m_newsDownloader.IsBusy) {
          m_newsDownloader.CancelAsyncDownload();
          if(doWaitForBusy) {
            Form sTW = CXWinApplication.CurrentApplication.StartWindow;
            sTW.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            try {
              int finishWaitCntr = 0;
              while(m_newsDownloader.ProcessingDownload) {
                Thread.Sleep(1000);
                finishWaitCntr++;
                if(finishWaitCntr > 65) {
                  break;
                }
              }
            }
            finally {
              sTW.Cursor = System.Windows.Forms.Cursors.Default;
            }
          }
        }
        if(!m_newsDownloader.IsBusy) {
          m_newsDownloader.L_Dispose();
        }
        SetNewsDownloader(null);
      }
    }

    private void CloseTimer() {
      if(m_timNewsTblRefr != null) {
        m_timNewsTblRefr.Stop();
        m_timNewsTblRefr.Elapsed -= new ElapsedEventHandler(OnElapsed_timNewsTblRefr);
        m_timNewsTblRefr.Close();
        m_timNewsTblRefr = null;
      }
    }

    private void L_Init() {
      m_name = "twStartPage";
      m_projDataModel = new ProjectsTableModel();
      RegisterCurrProject(ProjHandler.Inst.CurrentProject);
      m_newsDataModel = new NewsTableModel(this);
    }

    private void InitNewsDownloader() {
      if(m_newsDownloader == null) {
        SetNewsDownloader(new HttpDownload());
        m_newsDownloader.DownloadCompleted += new DownloadCompletedEventHandler(OnDownloadCompleted_newsTableDownloader);
        m_newsDownloader.DownloadProgressChanged += new DownloadProgressChangedEventHandler(OnDownloadProgressChanged_newsTableDownloader);
      }
    }
    
    private void InitNewTimer( Form aStartForm ) {
      // the timer event onElapsed() is raised on startForm thread - good (because this is safer)
      if(m_timNewsTblRefr == null && aStartForm != null) {
        double timVal = ConvertMinToMilliSec( m_newsTableRefresh );
        m_timNewsTblRefr = new System.Timers.Timer(timVal);
        m_timNewsTblRefr.AutoReset = true;
        m_timNewsTblRefr.SynchronizingObject = (ISynchronizeInvoke)(aStartForm);
        m_timNewsTblRefr.Elapsed += new ElapsedEventHandler(OnElapsed_timNewsTblRefr);
        m_timNewsTblRefr.Start();
      }
    }

    public void SaveState( ArrayList al, ICXPropStorage propStore ) {
      ArrayList new_al = new ArrayList(al);
      new_al.Add( m_name );

      propStore.setPropertyValue( new_al, "PrjTbl", m_projDataModel );
      propStore.setPropertyValue( new_al, "PrjTblCnt", m_projDataModel.MaxRows );
      propStore.setPropertyValue( new_al, "NewsTblRefresh", m_newsTableRefresh );
      propStore.setPropertyValue( new_al, "NewsURL", m_newsURL );
      propStore.setPropertyValue( new_al, "NewsDlAttempts", m_newsDownloadAttempts );
      propStore.setPropertyValue( new_al, "LastNewsReadDate", m_newsDataModel.LastReadNewsDate );
      propStore.setPropertyValue( new_al, "LastNewsReadGuid", m_newsDataModel.LastReadNewsGuid );
    }
    
    public void RestoreState( ArrayList al, ICXPropStorage propStore ) {
      ArrayList new_al = new ArrayList(al);
      new_al.Add( m_name );

      m_projDataModel.MaxRows = propStore.getPropertyValue( new_al, "PrjTblCnt", CYREZA_NEWSTBL_DL_ATTEMPTS_MAX );
      propStore.getPropertyValue( new_al, "PrjTbl", m_projDataModel );

      m_newsTableRefresh = propStore.getPropertyValue( new_al, "NewsTblRefresh", CYREZA_NEWSTBLREFR );
      m_newsURL = propStore.getPropertyValue( new_al, "NewsURL", DefaultNewsUrl );
      m_newsDownloadAttempts = propStore.getPropertyValue( new_al, "NewsDlAttempts", CYREZA_NEWSTBL_DL_ATTEMPTS );
      DateTime newsReadDate = propStore.getPropertyValue( new_al, "LastNewsReadDate", DateTime.MinValue );
      string newsReadGuid = propStore.getPropertyValue( new_al, "LastNewsReadGuid", "" );
      m_newsDataModel.SetLastReadNewsVals( newsReadDate, newsReadGuid );
    }

    public static string DefaultNewsUrl {
      get {
        if(sm_cxNewsUrl == null) {
          string baseUrl = CXResMan.RTM.GetString( "wliApplicUrl" );
          sm_cxNewsUrl = baseUrl + "/" + 
                         CYREZA_NEWS_DIRNAME.ToLower( CultureInfo.InvariantCulture ) +
                         "/" + 
                         CYREZA_NEWS_FILENAME.ToLower( CultureInfo.InvariantCulture );
        }
        return sm_cxNewsUrl;
      }
    }

    #if !PocketPC
    public bool CanClose() {
      bool answ = true;
      if(m_newsDownloader != null && m_newsDownloader.IsBusy) {
        if(m_timNewsTblRefr != null) {
          m_timNewsTblRefr.Stop();
        }
        if(m_timNewsTblRefr != null) {
          m_timNewsTblRefr.Start();
        }
      }
      return answ;
    }
    #endif

    public ProjectsTableModel ProjTableModel {
      get { return m_projDataModel; }
    }

    public void RegisterCurrProject( Project aProj ) {
      if(aProj != m_currProj) {
        // unregister old
        if(m_currProj != null) {
          m_currProj.ComponentPropertyChangedEvent -= new ComponentPropertyChangedEventHandler( this.OnCmpPropCha_currProj );
          m_currProj.ComponentDisplayNameChangedEvent -= new ComponentDisplayElementChangedEventHandler( this.OnCmpDisplayNameCha_currProj );
        }

        // set new
        m_currProj = aProj;

        // register new
        if(m_currProj != null) {
          if(!m_currProj.IsBackup) {
            m_projDataModel.NewProjectEntry( m_currProj );
            m_currProj.ComponentPropertyChangedEvent += new ComponentPropertyChangedEventHandler( this.OnCmpPropCha_currProj );
            m_currProj.ComponentDisplayNameChangedEvent += new ComponentDisplayElementChangedEventHandler( this.OnCmpDisplayNameCha_currProj );
          }
        }

      }
    }

    public NewsTableModel NewsTableModel {
      get { return m_newsDataModel; }
    }

    public string NewsUrl {
      get { return m_newsURL; }
      set {
        if(m_newsURL != value) {
          m_newsURL = value;
          // we have a new URL -> last news-entries are invalid!
          m_newsDataModel.SetLastReadNewsVals( DateTime.MinValue, "" );
        }
      }
    }

    public int NewsDownloadAttempts {
      get { return m_newsDownloadAttempts; }
      set { m_newsDownloadAttempts = value; }
    }

    public bool NewsDownloadActive {
      get { return m_newsDownloader != null; }
    }

    public string GetNewsFileName() {
      string fileName = Path.Combine( CXEnvironment.AppUserDir, CYREZA_NEWS_DIRNAME );
      fileName = Path.Combine( fileName, CYREZA_NEWS_FILENAME );
      return fileName;
    }

    public int NewsTableRefresh {
      get { return m_newsTableRefresh; }
      set {
        if(m_newsTableRefresh != value) {
          int oldValue = m_newsTableRefresh;
          if(value == -1 || value == 0 || value >= CYREZA_NEWSTBLREFR_MIN && value <= CYREZA_NEWSTBLREFR_MAX) {
            m_newsTableRefresh = value;
            Form sTW = CXWinApplication.CurrentApplication.StartWindow;
            if(oldValue < 0) {
              // first start time
              StartNewsTableRefresh( sTW );
            }
            else {
              ResetTimer(sTW);
            }
          }
        }
      }
    }

    public void StartNewsTableRefresh( Form aStartForm ) {
      if(m_newsTableRefresh < 0) {
        m_newsDataModel.ClearFromMessages();
        string msg = CXResMan.RM.GetString( "msgNewsDisabled" );
        string explText = CXResMan.RM.GetString( "msgNewsDisabledDesc" );
        bool hasData = File.Exists( GetNewsFileName() );
        m_newsDataModel.SetMessage( msg, explText, hasData, false );
      }
      else {
        DoNewsTableRefresh();
      }
      ResetTimer( aStartForm );
    }

    public void ForceNewsTableRefresh() {
      DoNewsTableRefresh();
    }

    private void DoNewsTableRefresh() {
      string msg = null;
      string explText = null;

      if(m_newsDownloader == null) {
        m_newsDataModel.ClearFromMessages();
        msg = CXResMan.RM.GetString( "msgNewsUpdStart" );
        m_newsDataModel.SetMessage( msg, null, false, false );

        InitNewsDownloader();

        Uri aUri = null;
        FileStream aFileStream = null;

        Exception aWebException = null;
        
        try {
          aUri = new Uri( m_newsURL );
          aFileStream = GetNewsFileStream();
        }
        catch(Exception xcp) {
          aWebException = xcp;
        }

        if(aWebException == null) {
          m_newsDownloader.DownloadAsync( aUri, aFileStream, Convert.ToByte( m_newsDownloadAttempts ) );
        }
        else {
          // delete newsDownloader instance (wrong URL!)
          CloseNewsDownloader( false );
          string tempFileName = GetTempNewsFileName();
          FireFileDownloadCompleted( aUri, tempFileName, aWebException, false );
        }
      }
      else {
        msg = CXResMan.RM.GetString( "msgNewsUpdRunning" );
        explText = CXResMan.RM.GetString( "msgNewsUpdRunningDesc" );
        m_newsDataModel.SetMessage( msg, explText, false, true );
      }
    }

    private FileStream GetNewsFileStream() {
      FileStream answ = null;
      string newsFileName = Path.Combine( CXEnvironment.AppUserDir, CYREZA_NEWS_DIRNAME );
      if(!Directory.Exists( newsFileName )) {
        Directory.CreateDirectory( newsFileName );
      }
      newsFileName = Path.Combine( newsFileName, CYREZA_NEWS_FILENAME );
      newsFileName += CYREZA_NEWS_FILENAME_TMP_EXT;
      answ = new FileStream( newsFileName, FileMode.Create, FileAccess.Write );
      return answ;
    }

    private string GetTempNewsFileName() {
      return GetNewsFileName() + CYREZA_NEWS_FILENAME_TMP_EXT;
    }

    private void ResetTimer( Form aStartForm ) {
      if(m_timNewsTblRefr == null) {
        if(m_newsTableRefresh > 0) {
          InitNewTimer( aStartForm );
        }
      }
      else {
        if(m_newsTableRefresh > 0) {
          m_timNewsTblRefr.Stop();
          double timVal = ConvertMinToMilliSec( m_newsTableRefresh );
          m_timNewsTblRefr.Interval = timVal;
          m_timNewsTblRefr.Start();
        }
        else {
          CloseTimer();
        }
      }
    }

    private double ConvertMinToMilliSec( int aVal ) {
      return aVal * 1000 * 60;
    }

    private string GetTempNewsFileName(Stream anIOStream) {
      string answ = null;
      if(anIOStream != null) {
        FileStream aFS = anIOStream as FileStream;
        if(aFS != null) {
          string fileName = aFS.Name;
          // check if is a tempfile
          if(fileName.StartsWith(CXEnvironment.AppUserDir) && fileName.EndsWith(CYREZA_NEWS_FILENAME_TMP_EXT)) {
            answ = fileName;
          }
        }
      }
      return answ;
    }

    private Exception TranslateWebException(Exception exc) {
      Exception answ = exc;
      if(exc != null) {
        WebCancelException webCxc = exc as WebCancelException;
        if(webCxc != null) {
          string msg = CXResMan.RM.GetString("msgNewsErrCancel");
          msg = String.Format(msg, webCxc.NoOfAttempts);
          msg += webCxc.InnerException.Message;
          answ = new WebException(msg, webCxc.InnerException);
        }
      }
      return answ;
    }

    private void SetNewsDownloader(HttpDownload aDownloader) {
      if(m_newsDownloader != aDownloader) {
        m_newsDownloader = aDownloader;
        FireNewsDownloadStateChanged();
      }
    }

    private void FireFileDownloadCompleted( Uri anUri, string aFileName, Exception aDownloadException, bool aCancelledState ) {
      FileDownloadCompletedEventArgs e = new FileDownloadCompletedEventArgs( anUri, aFileName, aDownloadException, aCancelledState );
      OnFileDownloadCompletedEvent( e );
    }
    
    private void FireNewsDownloadStateChanged() {
      OnNewsDownloadStateChangedEvent( EventArgs.Empty );
    }

    private void OnNewsDownloadStateChangedEvent(EventArgs e) {
      if(NewsDownloadStateChangedEvent != null) {
        NewsDownloadStateChangedEvent( this, e );
      }
    }

    private void OnFileDownloadCompletedEvent(FileDownloadCompletedEventArgs e) {
      if(FileDownloadCompletedEvent != null) {
        FileDownloadCompletedEvent( this, e );
      }
    }

    #region Event handlers

    private void OnCmpPropCha_currProj( object sender, ComponentPropertyChangedEventArgs e ) {
      if(e.Component == m_currProj) {
        if(e.MemberSpec.Name.Equals( "name" ) || e.MemberSpec.Name.Equals( "path" )) {
          m_projDataModel.RefreshProjectEntryPath( m_currProj, (string)e.OldValue );
        }
      }
    }

    private void OnCmpDisplayNameCha_currProj( object sender, ComponentDisplayElementChangedEventArgs e ) {
      Project aProj = e.Component as Project;
      if(aProj != null) {
        m_projDataModel.RefreshProjectEntryName( aProj );
      }
    }

    private void OnDownloadProgressChanged_newsTableDownloader( object sender, DownloadProgressChangedEventArgs e ) {
    }

    private void OnDownloadCompleted_newsTableDownloader( object sender, DownloadCompletedEventArgs e ) {
      StnException newsStartException = null;
      Exception targetStreamException = null;

      // handle web exception (translate download exception)
      Exception webException = TranslateWebException(e.Error);
      
      string aFileName = null;
      try {
        if(e.TargetStream != null) {
          e.TargetStream.Close();
          if(webException == null) {
            // delete exisiting file and rename tempfile
            string streamName = GetTempNewsFileName( e.TargetStream );
            if(streamName != null) {
              // substring cause of the tempfilesuffix
              string fileName = streamName.Substring( 0, streamName.Length - CYREZA_NEWS_FILENAME_TMP_EXT.Length );
              if(File.Exists( fileName )) {
                File.Delete( fileName );
              }
              File.Move( streamName, fileName );
              aFileName = fileName;
            }
          }
        }
      }
      catch(Exception ex1) {
        targetStreamException = ex1;
      }

      if(webException != null) {
        string streamName = GetTempNewsFileName( e.TargetStream );
        if(streamName != null) {
          try {
            File.Delete( streamName );
          }
          catch(Exception ex2) {
            if(targetStreamException == null) {
              targetStreamException = ex2;
            }
          }
        }
        if(targetStreamException != null) {
          newsStartException = new StnException( targetStreamException.Message, webException );
        }
        else {
          newsStartException = new StnException( webException.Message );
        }
      }

      if(newsStartException == null && targetStreamException != null) {
        newsStartException = new StnException( targetStreamException.Message );
      }

      // destroy newsDownloader instance
      CloseNewsDownloader( false );

      // we are done - inform
      FireFileDownloadCompleted( e.DownloadUri, aFileName, newsStartException, e.Cancelled );
    }

    private void OnElapsed_timNewsTblRefr( object sender, ElapsedEventArgs e ) {
      if(m_newsDownloader == null) {
        DoNewsTableRefresh();
      }
    }

    #endregion

  }//end class StartPageController

}//end namespace Valrozo.Ctls.DesPage.Start
