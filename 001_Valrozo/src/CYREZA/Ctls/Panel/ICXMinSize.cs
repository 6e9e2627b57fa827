/*
 * Declares a component with its own visibility and a settable minimum width and height, raising
 * events when either the minimum size or that visibility changes.
 */
namespace Valrozo.CYREZA.Ctls.Panel
{
	//-----------------------------------------------------------------------------------------
	public interface ICXMinSize
	{
    bool L_Visible{get;}
    int MinWidth{get; set;}
    int MinHeight{get; set;}
		event CXMinSizeChangedEventHandler MinSizeChangedEvent;
    event CXVisibleChangedEventHandler L_VisibleChangedEvent;
  }
}
