/*
 * Declares an internal interface, having no access modifier, over SecMessage entries, each
 * addressed by a string ID with an active state and a description.
 */
namespace Valrozo.CYREZA.Dialog.SecMessages
{
  interface ICXSecMessageController
  {
    event CXSecMessageChangedEventHandler SecMessageChangedEvent;
    CXSecMessageEntry[] GetSecMessageEntries();
    
    bool GetSecMessageActiveState(string aMsgID);
    void SetSecMessageActiveState(string aMsgID, bool aState);
    string GetSecMessageDescription(string aMsgID);
  }
}
