/*
 * Adds recording to the shared media contract: NewAudio takes a quality ID string, Record takes a
 * CXRecordingMode value, and Save comes with or without a file name.
 */
namespace Valrozo.CYREZA.WinAPI.MMedia {
  public interface ICXAudioRecorder:ICXMMGen {
    
    bool Recording { get; }
    bool IsDirty { get; }
    string CurrentAudioQuality { get; }
    void NewAudio(string qualityID);

    string[] GetQualityOptions();

    bool CanRecord { get; }
    CXRecordingMode CurrentRecordingFormat { get; }
    void Record(CXRecordingMode aRecFormat);

    void Save();    
    void Save(string aFileName);    

  }//interface ICXAudioRecorder

  public enum CXRecordingMode { New, Overwrite, Insert };

}//namespace Valrozo.CYREZA.WinAPI.MMedia
