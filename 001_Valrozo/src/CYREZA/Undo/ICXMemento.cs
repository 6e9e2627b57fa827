/*
 * Declares an undo entry that undoes and redoes itself, carries a description and creation time,
 * and can match or take old state from another memento.
 */
using System;

namespace Valrozo.CYREZA.Undo
{
  public interface ICXMemento
  {
    void L_Dispose(DisposeType aDisposeType);
    CXMementoDescription Description{get;}
    DateTime CreationTimeStamp{get;}
    bool IsSameMementoItem(ICXMemento aMemento);
    void SetOldStateFrom(ICXMemento aMemento);
    void StepRequestsCleared_memHolder();
    object Undo();
    object Redo();
  }
}
