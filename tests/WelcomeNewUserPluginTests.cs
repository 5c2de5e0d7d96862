/*
 * Checks that the WelcomeNewUserPlugin writes a welcome page to tmp/page.htm, opens it through the
 * test GUI, and fills the ###new_user### marker with account-dependent text. Each run reads
 * freshly written output.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using Courier.NET.engine;
using Xunit;

namespace Courier.Tests
{
    public class WelcomeNewUserPluginTests
    {
        TestGUI gui = TestGUI.start();
        string page = Path.Combine(Application.StartupPath, "tmp/page.htm");

        string run()
        {
            // Deleting first keeps a page left by an earlier run from passing the read.
            File.Delete(page);
            Assert.True(CourierEngine.Instance.runPlugin("WelcomeNewUserPlugin", ""));
            Assert.Equal(Application.StartupPath + "/tmp/page.htm", gui.openedUrl);
            return File.ReadAllText(page, Encoding.GetEncoding(1251));
        }

        [Fact]
        public void theWelcomePageIsWrittenWithTheNewAccountText()
        {
            string html = run();
            Assert.Contains("Программа определила, что Вы зашли под вновь созданной учетной записью.", html);
            Assert.DoesNotContain("###new_user###", html);
        }

        [Fact]
        public void theAccountTypeFileAndTheOrganizationCodeChooseThePage()
        {
            // With these values set, the marker becomes the existing-account text instead.
            CourierEngine.Instance.LocalOrganization.code = "0001";
            CourierEngine.Instance.abnType = "test";
            Assert.Contains("Вы находитесь под уже созданной учетной записью.", run());

            // A welcome_ file named after abnType replaces the default template; finally removes
            // it so later tests see the default page.
            string typed = Path.Combine(Application.StartupPath, "html/welcome_test.htm");
            File.WriteAllText(typed, "<p>Тип учетной записи: ###new_user###</p>", Encoding.GetEncoding(1251));
            try { Assert.StartsWith("<p>Тип учетной записи: Вы находитесь", run()); }
            finally { File.Delete(typed); }
        }
    }
}
