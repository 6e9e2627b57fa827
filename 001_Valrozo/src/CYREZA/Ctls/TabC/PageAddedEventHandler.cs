/*
 * Declares the page-added handler signature, taking CXPageCollChangedEventArgs.
 */
namespace Valrozo.CYREZA.Ctls.TabC
{
	public delegate void PageAddedEventHandler(object sender, CXPageCollChangedEventArgs e);
}
