/*
 * Declares the handler signature for a finished inset image action and its event args.
 */
namespace Valrozo.CYREZA.Ctls.PicturePanel
{
  public delegate void InsetImageActionDoneEventHandler(object sender, InsetImageActionDoneEventArgs e);
}
