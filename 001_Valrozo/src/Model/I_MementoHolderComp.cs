/*
 * Declares a component owning a CXMementoHolder and flagging external data modification.
 */
using Valrozo.CYREZA.Undo;

namespace Valrozo.Model
{
  public interface I_MementoHolderComp
  {
    CXMementoHolder MementoHolder { get; }
    bool IsExternalDataModification { get; }    
  }
}
