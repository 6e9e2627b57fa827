/*
 * Pairs a starter that receives an I_StartProcessing with a processor that links back to its
 * starter.
 */
namespace Valrozo.Model
{
  public interface I_ProcessStarter
  {
    void StartProcessing(I_StartProcessing aStartProcessing);
  }

  public interface I_StartProcessing
  {
    void StartProcessing();
    I_ProcessStarter ProcessStarter { get; }
  }
}
