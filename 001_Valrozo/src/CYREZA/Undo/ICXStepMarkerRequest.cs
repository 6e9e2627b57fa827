/*
 * Declares a comparable request that a CXMementoHolder gives its marker position, with a
 * StepDoingMode.
 */
namespace Valrozo.CYREZA.Undo
{
  public interface ICXStepMarkerRequest
  {
    void L_Dispose();
    bool EqualsRequest(ICXStepMarkerRequest aStepMarkerRequest);
    void OnGotMarkerPosition_memHolder(CXMementoHolder aMemHolder, StepDoingMode aStepDoingMode);
  }
}
