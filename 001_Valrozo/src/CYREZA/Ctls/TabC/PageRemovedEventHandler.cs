/*
 * Declares the page-removed handler; it shares CXPageCollChangedEventArgs with the page-added
 * handler.
 */
namespace Valrozo.CYREZA.Ctls.TabC
{
	public delegate void PageRemovedEventHandler(object sender, CXPageCollChangedEventArgs e);
}
