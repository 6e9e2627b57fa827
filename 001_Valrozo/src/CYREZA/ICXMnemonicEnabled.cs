/*
 * Marks a mnemonic-enabled component through a single Refresh method.
 */
namespace Valrozo.CYREZA
{
  public interface ICXMnemonicEnabled
  {
    void Refresh();
  }
}
