namespace Valrozo.CYREZA.Ctls.Table.Model
{
  /// <summary>
  /// Base of the classes that only hold event handlers for a part of the table and hand them
  /// on (CXTableColsListener).
  /// </summary>
  public abstract class EventListener
  {
  }
}
