using GARLADOR.BLL;
using GARLADOR.Utils;
using Xunit;

namespace GARLADOR.Tests
{
    public class SignInTests
    {
        [Theory]
        [InlineData("admin", "admin")]
        [InlineData(" Secret'1 ", "Secret'1")]
        public void Administration_writes_Pass_in_the_form_sign_in_compares(string typedInAdministration, string typedAtLogin)
        {
            // Login sends the trimmed text to Admins.Auth, which sends Encrypt.encryptPassword of it
            // (the form of the seeded ADMIN row); AdminSetup writes Admins.PassForm of the typed text.
            Assert.Equal(Encrypt.encryptPassword(typedAtLogin), Admins.PassForm(typedInAdministration));
        }
    }
}
