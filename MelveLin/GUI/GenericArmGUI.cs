using System.Windows.Forms;

namespace MelveLin.GUI
{
    /// <summary>
    /// The main window's base: the one instance that plug-ins reach, its messages and its page view.
    /// </summary>
    public class GenericArmGUI : Form
    {
        static GenericArmGUI instance;
        public static IconsCache iconsCache = new IconsCache();
        protected WebBrowser browser = new WebBrowser();

        public GenericArmGUI()
        {
            instance = this;
            browser.Dock = DockStyle.Fill;
            Controls.Add(browser);
        }

        public static GenericArmGUI getInstance()
        {
            return instance;
        }

        public virtual void showMessage(string msg)
        {
            MessageBox.Show(msg, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>Shows the page in the main window.</summary>
        public virtual void openUrl(string url)
        {
            browser.Navigate(url);
        }
    }
}
