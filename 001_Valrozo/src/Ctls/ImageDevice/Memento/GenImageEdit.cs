/*
 * Base undo entry for edits on an image device, implementing ICXMemento. It records the device and
 * the time the entry was created. Two entries count as the same item when both are GenImageEdit
 * instances for the same device. Description, Undo, Redo and the state hooks return null or do
 * nothing here, and subclasses override them.
 */
using System;

using Valrozo.CYREZA.Undo;
using Valrozo.CYREZA.Utils;
using Valrozo.Ctls;
using Valrozo.Ctls.TWin;

namespace Valrozo.Ctls.ImageDevice.Memento {
  public class GenImageEdit:ICXMemento {
    
    private Valrozo.Ctls.TWin.ImageDevice m_imgDevice;
    
    private DateTime    m_creationTime;

    public GenImageEdit(Valrozo.Ctls.TWin.ImageDevice anImgDevice) {      
      m_imgDevice         = anImgDevice;
      m_creationTime      = DateTime.Now;
    }
    
    public virtual void L_Dispose(DisposeType aDisposeType) {
      // Drops the device reference whatever aDisposeType is.
      m_imgDevice         = null;
    }
    
    public virtual CXMementoDescription Description {
      get {
        return null;
      }
    }
    
    public DateTime CreationTimeStamp {
      get {
        return m_creationTime;
      }
    }
    
    public virtual bool IsSameMementoItem(ICXMemento aMemento) {
      
      GenImageEdit typedEditItem = aMemento as GenImageEdit;
      
      // Compares device references, not device contents; a null argument or another memento type
      // gives false.
      return typedEditItem!=null && typedEditItem.m_imgDevice == m_imgDevice;
    }
    public virtual void SetOldStateFrom(ICXMemento aMemento) {
    }

    public virtual void StepRequestsCleared_memHolder() {

    }
    
    public virtual object Undo() {
      return null;
    }
    public virtual object Redo() {
      return null;
    }
    
    protected Valrozo.Ctls.TWin.ImageDevice ImgDevice {
      get {
        return m_imgDevice;
      }
    }
  }
}
