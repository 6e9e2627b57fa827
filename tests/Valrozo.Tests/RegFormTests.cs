/*
 * Checks that the registration form refuses both keys given: once a key is typed, the OK button
 * stays disabled and the licence type box stays empty.
 */
namespace Valrozo.Tests
{
    using System.Windows.Forms;
    using Xunit;

    public class RegFormTests
    {
        private static Control Find(Form aForm, string aName)
        {
            // Searches child controls recursively by name and takes the first match; with no
            // match, index 0 of the empty result throws.
            return aForm.Controls.Find(aName, true)[0];
        }

        [Theory]
        [InlineData("BCDFG-HJKLM-NPQRS-TVWXY-Z2345")]
        [InlineData("ABCDE-FGHIJ")]
        public void InvalidKeyLeavesOkDisabled(string aKey)
        {
            using (RegForm form = new RegForm()) {
                Find(form, "m_txbLicKey").Text = aKey;
                Assert.False(Find(form, "m_btnOK").Enabled);
                Assert.Equal("", Find(form, "m_txbLicType").Text);
            }
        }
    }
}
