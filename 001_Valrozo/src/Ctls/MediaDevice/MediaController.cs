/*
 * Maps file extensions to media players using five extension lists, one for each pairing of
 * interface (MCI or WMP) and media kind (audio, video, audio recording). Each list is held in a
 * MediaDeviceAssignment, which keeps a new list only if CXIOUtils.CheckFileTypesDefinition accepts
 * it without throwing. MediaController creates the five assignments with default lists. It saves
 * and restores them in a property store under the caller's path plus its own name. It also caches
 * their concatenation for quick checks against any device, and every format setter and
 * restoreState clear that cache. GetDeviceForFile takes a file's extension, strips the leading dot
 * and tries the lists in a fixed order, returning a new player for the first match or null.
 */
namespace Valrozo.Ctls.MediaDevice
{
  using System;
  using System.Collections;
  using System.Windows.Forms;
  using System.IO;

  using Valrozo.CYREZA.WinAPI.MMedia;
  using Valrozo.CYREZA.WinAPI;
  using Valrozo.CYREZA.Cmd;
  using Valrozo.CYREZA.IO;
  using Valrozo.CYREZA.PropStore;
  
  /// <summary>
  /// Pairs one interface and media kind with the extensions they handle; only the extension list is
  /// validated on assignment.
  /// </summary>
  public class MediaDeviceAssignment{
    private MediaInterfaceType m_iType;
    private MediaType          m_mediaType;
    private  string            m_supportedFileTypes;    
    
    public MediaDeviceAssignment(MediaInterfaceType aMediaIType, MediaType aMediaType, string supportedFileTypes){
      m_iType = aMediaIType;
      m_mediaType = aMediaType;
      m_supportedFileTypes = supportedFileTypes;
    }

    public MediaInterfaceType InterfaceType{
      get{return m_iType;}
      set{m_iType = value;}
    }

    public MediaType MediaType{
      get{return m_mediaType;}
      set{m_mediaType = value;}
    }
    
    public string SupportedFileTypes{
      get{return m_supportedFileTypes;}
      // An unchanged value is ignored. If validation throws, the exception is swallowed, so the
      // previous list stays in place and the caller gets no error.
      set{
        if(m_supportedFileTypes != value){
          try{
            CXIOUtils.CheckFileTypesDefinition(value, null, null);
            m_supportedFileTypes = value;
          }catch{
          }
        }
      }  
    }
    
  }
  
  public class MediaController{
    /// <summary>
    /// Each non-empty default ends with "/", so the plain concatenation in HasDeviceForExtension
    /// still leaves a "/" between the last entry of one list and the first of the next.
    /// </summary>
    internal static string STN_MCIAUDIO_FILETYPES = "mid/midi/";
    internal static string STN_WMPAUDIO_FILETYPES = "mp3/wma/";
    internal static string STN_MCIVIDEO_FILETYPES = "";
    internal static string STN_WMPVIDEO_FILETYPES = "mpeg/mpg/avi/au/wmv/wtv/";
    internal static string STN_MCIAUDIOREC_FILETYPES = "wav/";
    
    private MediaDeviceAssignment m_mciAudioAsgm;
    private MediaDeviceAssignment m_wmpAudioAsgm;
    
    private MediaDeviceAssignment m_mciVideoAsgm;
    private MediaDeviceAssignment m_wmpVideoAsgm;
    
    private MediaDeviceAssignment m_mciAudioRecAsgm;
    
    private string m_name;
    /// <summary>
    /// Concatenation of all five lists, built lazily by HasDeviceForExtension; null means it must
    /// be rebuilt before the next check.
    /// </summary>
    private string m_completeFormats;
    
    public MediaController(string aName){
      m_name = aName;
      L_Init();
    }
    
    /// <summary>
    /// Called once from the constructor, so every assignment field is non-null before any other
    /// member runs.
    /// </summary>
    private void L_Init(){
      m_mciAudioAsgm    = new MediaDeviceAssignment(MediaInterfaceType.MCI, MediaType.Audio, STN_MCIAUDIO_FILETYPES);
      m_wmpAudioAsgm    = new MediaDeviceAssignment(MediaInterfaceType.WMP, MediaType.Audio, STN_WMPAUDIO_FILETYPES);
      m_mciVideoAsgm    = new MediaDeviceAssignment(MediaInterfaceType.MCI, MediaType.Video, STN_MCIVIDEO_FILETYPES);
      m_wmpVideoAsgm    = new MediaDeviceAssignment(MediaInterfaceType.WMP, MediaType.Video, STN_WMPVIDEO_FILETYPES);
      m_mciAudioRecAsgm = new MediaDeviceAssignment(MediaInterfaceType.MCI, MediaType.AudioRec, STN_MCIAUDIOREC_FILETYPES);
    }
  
    /// <summary>
    /// Copies the caller's path list before appending m_name, so the caller's list is left
    /// unchanged and each controller's values sit under its own name.
    /// </summary>
    internal void saveState(ArrayList al, ICXPropStorage propStore){
      ArrayList propNames = new ArrayList(al);
      propNames.Add(m_name);

      propStore.setPropertyValue(propNames, "MciAudioFmts", m_mciAudioAsgm.SupportedFileTypes);
      propStore.setPropertyValue(propNames, "WmpAudioFmts", m_wmpAudioAsgm.SupportedFileTypes);
      propStore.setPropertyValue(propNames, "MciVideoFmts", m_mciVideoAsgm.SupportedFileTypes);
      propStore.setPropertyValue(propNames, "WmpVideoFmts", m_wmpVideoAsgm.SupportedFileTypes);

      propStore.setPropertyValue(propNames, "MciAudioRecFmts", m_mciAudioRecAsgm.SupportedFileTypes);
    }

    /// <summary>
    /// A missing stored value falls back to the matching default constant. A stored value that
    /// fails validation is dropped by the assignment setter, leaving the list that was current
    /// before the restore.
    /// </summary>
    internal void restoreState(ArrayList al, ICXPropStorage propStore){
      ArrayList propNames = new ArrayList(al);
      propNames.Add(m_name);
      
      // These assign the assignments directly, not through the format properties, so
      // m_completeFormats is cleared here.
      m_completeFormats = null;
      m_mciAudioAsgm.SupportedFileTypes = propStore.getPropertyValue(propNames, "MciAudioFmts", STN_MCIAUDIO_FILETYPES);
      m_wmpAudioAsgm.SupportedFileTypes = propStore.getPropertyValue(propNames, "WmpAudioFmts", STN_WMPAUDIO_FILETYPES);
      m_mciVideoAsgm.SupportedFileTypes = propStore.getPropertyValue(propNames, "MciVideoFmts", STN_MCIVIDEO_FILETYPES);
      m_wmpVideoAsgm.SupportedFileTypes = propStore.getPropertyValue(propNames, "WmpVideoFmts", STN_WMPVIDEO_FILETYPES);
    
      m_mciAudioRecAsgm.SupportedFileTypes = propStore.getPropertyValue(propNames, "MciAudioRecFmts", STN_MCIAUDIOREC_FILETYPES);
    }
    
    /// <summary>
    /// The setter clears the cache only when the value differs, and it does so before the
    /// assignment, even if the assignment then rejects the value; the next check then just rebuilds
    /// the cache from the unchanged lists.
    /// </summary>
    public string MciAudioRecFormats{
      get{return m_mciAudioRecAsgm.SupportedFileTypes;}
      internal set{
        if(m_mciAudioRecAsgm.SupportedFileTypes != value){
          m_completeFormats = null;
          m_mciAudioRecAsgm.SupportedFileTypes = value;
        }
      }
    }
    
    public string MciAudioFormats{
      get{return m_mciAudioAsgm.SupportedFileTypes;}
      internal set{
        if(m_mciAudioAsgm.SupportedFileTypes != value){
          m_completeFormats = null;
          m_mciAudioAsgm.SupportedFileTypes = value;
        }
      }
    }
    
    public string WmpAudioFormats{
      get{return m_wmpAudioAsgm.SupportedFileTypes;}
      internal set{
        if(m_wmpAudioAsgm.SupportedFileTypes != value){
          m_completeFormats = null;
          m_wmpAudioAsgm.SupportedFileTypes = value;
        }
      }
    }
    
    public string MciVideoFormats{
      get{return m_mciVideoAsgm.SupportedFileTypes;}
      internal set{
        if(m_mciVideoAsgm.SupportedFileTypes != value){
          m_completeFormats = null;
          m_mciVideoAsgm.SupportedFileTypes = value;
        }
      }
    }
    
    public string WmpVideoFormats{
      get{return m_wmpVideoAsgm.SupportedFileTypes;}
      internal set{
        if(m_wmpVideoAsgm.SupportedFileTypes != value){
          m_completeFormats = null;
          m_wmpVideoAsgm.SupportedFileTypes = value;
        }
      }
    }
    
    /// <summary>
    /// Each call returns a new recorder bound to the given synchronizing object.
    /// </summary>
    public ICXAudioRecorder GetMciAudioRecorder(System.ComponentModel.ISynchronizeInvoke aSyncObject){
      return new CXMCIAudioRecorder(aSyncObject);
    }
    
    /// <summary>
    /// Returns a new player for MCI or WMP; any other interface type gives null.
    /// </summary>
    public ICXAudioPlayer GetAudioPlayer(System.ComponentModel.ISynchronizeInvoke aSyncObject, MediaInterfaceType anIType){
      ICXAudioPlayer retVal = null;
      switch(anIType){
        case MediaInterfaceType.MCI:
          retVal = new CXMCIAudioPlayer(aSyncObject);
          break;
        case MediaInterfaceType.WMP:
                    retVal = new CXWmpAudio(aSyncObject);
          break;
      }
      return retVal;
    }
    
    public ICXVideoPlayer GetVideoPlayer(System.ComponentModel.ISynchronizeInvoke aSyncObject, MediaInterfaceType anIType){
      ICXVideoPlayer retVal = null;
      switch(anIType){
        case MediaInterfaceType.MCI: 
          retVal = new CXMCIVideoPlayer(aSyncObject);
          break;
        case MediaInterfaceType.WMP: 
          retVal = new CXWmpVideo(aSyncObject);
          break;
      }
      return retVal;
    }
    
    /// <summary>
    /// FileInfo.Extension includes the dot, so "song.mp3" gives ".mp3", which GetDeviceForExtension
    /// reduces to "mp3". A name without an extension gives an empty string.
    /// </summary>
    public ICXMMGen GetDeviceForFile(System.ComponentModel.ISynchronizeInvoke aSyncObject,string aFilename){
      FileInfo fi              = new FileInfo(aFilename);
      return GetDeviceForExtension(aSyncObject,fi.Extension);
    }  
    
    /// <summary>
    /// Unlike GetDeviceForExtension, this passes the extension on as given, without removing a
    /// leading dot.
    /// </summary>
    public bool HasDeviceForExtension(string anExtension){
      if(m_completeFormats == null){
        // With the defaults, the cache becomes "mp3/wma/mpeg/mpg/avi/au/wmv/wtv/mid/midi/wav/"
        // (WMP audio, WMP video, MCI audio, the empty MCI video list, MCI recording).
        m_completeFormats = m_wmpAudioAsgm.SupportedFileTypes
                           + m_wmpVideoAsgm.SupportedFileTypes
                           + m_mciAudioAsgm.SupportedFileTypes
                           + m_mciVideoAsgm.SupportedFileTypes
                           + m_mciAudioRecAsgm.SupportedFileTypes;
    
      }
      return ContainsFormat(m_completeFormats,  anExtension);
    }
    
    /// <summary>
    /// Checks the file's extension against only the list that belongs to the player's concrete
    /// type. A null player, an empty name, a name without an extension or an unrecognised player
    /// type all give false. The extension is passed with its leading dot.
    /// </summary>
    public bool IsCompatiblePlayer(ICXMMGen aPlayer, string aFileName){
      bool retVal = false;
      
      if((aPlayer != null)&&(!string.IsNullOrEmpty(aFileName))){
        FileInfo fi = new FileInfo(aFileName);
        string ext = fi.Extension;
        if(!string.IsNullOrEmpty(ext)){
          if(aPlayer is CXWmpAudio){
            retVal = IsSupportedWmpAudioExtension(ext);
          }else if(aPlayer is CXWmpVideo){
            retVal = IsSupportedWmpVideoExtension(ext);
          }else if(aPlayer is CXMCIAudioRecorder){
            retVal = IsSupportedMciAudioRecorderExtension(ext);
          }else if(aPlayer is CXMCIAudioPlayer){
            retVal = IsSupportedMciAudioExtension(ext);
          }else if(aPlayer is CXMCIVideoPlayer){
            retVal = IsSupportedMciVideoExtension(ext);
          }
        }
      }
      return retVal;
    }
    
    /// <summary>
    /// The order of the tests decides which device an extension gets when it appears in more than
    /// one list. The recording list wins first, then WMP audio, WMP video, MCI audio and MCI video.
    /// For example, if "wav" were added to the WMP audio list, it would still open an MCI recorder.
    /// </summary>
    private ICXMMGen GetDeviceForExtension(System.ComponentModel.ISynchronizeInvoke aSyncObject,string anExtension){
      string ext = anExtension;
      if(anExtension.StartsWith(".")){
        ext = anExtension.Substring(1);
      }
      
      if(IsSupportedMciAudioRecorderExtension(ext)){
        return GetMciAudioRecorder(aSyncObject);
      }else if(IsSupportedWmpAudioExtension(ext)){
        return GetAudioPlayer(aSyncObject, MediaInterfaceType.WMP);
      }else if(IsSupportedWmpVideoExtension(ext)){
        return GetVideoPlayer(aSyncObject, MediaInterfaceType.WMP);
      }else if(IsSupportedMciAudioExtension(ext)){
        return GetAudioPlayer(aSyncObject, MediaInterfaceType.MCI);
      }else if(IsSupportedMciVideoExtension(ext)){
        return GetVideoPlayer(aSyncObject, MediaInterfaceType.MCI);
      }
      return null;
    }
    
    private bool IsSupportedMciAudioRecorderExtension(string anExtension){
      return ContainsFormat(m_mciAudioRecAsgm.SupportedFileTypes, anExtension);
     }
    
    private bool IsSupportedMciAudioExtension(string anExtension){
      return ContainsFormat(m_mciAudioAsgm.SupportedFileTypes, anExtension);
    }
    
    private bool IsSupportedWmpAudioExtension(string anExtension){
      return ContainsFormat(m_wmpAudioAsgm.SupportedFileTypes, anExtension);
    }
    
    private bool IsSupportedMciVideoExtension(string anExtension){
      return ContainsFormat(m_mciVideoAsgm.SupportedFileTypes, anExtension);
    }
    
    private bool IsSupportedWmpVideoExtension(string anExtension){
      return ContainsFormat(m_wmpVideoAsgm.SupportedFileTypes, anExtension);
    }
   
    /// <summary>
    /// WMP video gets a Panel and MCI video a PictureBox as its display surface; any other
    /// interface type gives null.
    /// </summary>
    public Control GetNewVideoContainer(MediaInterfaceType aMediaIType){
      Control retVal = null;
      switch(aMediaIType){
        case MediaInterfaceType.WMP:
                    retVal = new Panel();  
          break;
        case MediaInterfaceType.MCI:
                    retVal = new PictureBox();  
          break;
      }
      return retVal;
    }
    
    /// <summary>
    /// Every extension test funnels through here, so all lists are matched by the same CXIOUtils
    /// rule.
    /// </summary>
    private bool ContainsFormat(string aFormatColl, string anExtension){
       return CXIOUtils.ContainsFileType(aFormatColl, anExtension);
    }
    
 }  
}
