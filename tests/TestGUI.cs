/*
 * Replaces CourierGUI's dialogs with recorded messages and scripted answers, and start resets the
 * engine onto a new database file. Before an action, a test sets fileToOpen, filesToOpen or
 * fileToSave and queues the answers, then reads messages afterwards. The assembly attribute turns
 * off parallel test runs, because every test shares the working directory, courier6.sdf and
 * CourierEngine.Instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Courier.NET.engine;
using Courier.NET.GUI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Courier.Tests
{
    /// <summary>The main window with its dialogs answered by the test and its messages recorded.</summary>
    public class TestGUI : CourierGUI
    {
        public List<string> messages = new List<string>();
        public Queue<bool> answers = new Queue<bool>();
        public string fileToOpen, fileToSave, openedUrl;
        public string[] filesToOpen;
        public int formsOpenAtMessage;

        /// <summary>A fresh engine on a new database in the output folder, and this window.</summary>
        public static TestGUI start()
        {
            // Relative paths such as courier6.sdf and backup/ resolve in the output folder.
            Directory.SetCurrentDirectory(Application.StartupPath);
            // The old engine's connection is closed first so that the database file can be
            // deleted.
            if (CourierEngine.Instance != null) CourierEngine.Instance.getDBConnection().Close();
            File.Delete("courier6.sdf");
            // Tests reach the new engine through CourierEngine.Instance.
            new CourierEngine();
            return new TestGUI();
        }

        public override void showMessage(string msg)
        {
            messages.Add(msg);
            // Lets tests check how many forms were open when the message was shown.
            formsOpenAtMessage = Application.OpenForms.Count;
        }

        public override void showErrorMessage(string msg) { messages.Add(msg); }
        public override void showWarningMessage(string msg) { messages.Add(msg); }
        public override bool showWarningDlg(string msg) { return answer(msg); }
        public override bool showConfirmDlg(string msg) { return answer(msg); }
        public override bool showErrorDlg(string msg) { return answer(msg); }
        public override string showOpenFileDlg(string title, string filter) { return fileToOpen; }
        public override string[] showOpenFilesDlg(string title, string filter) { return filesToOpen; }
        public override string showSaveFileDlg(string title, string filter, string fileName) { return fileToSave; }
        public override void openUrl(string url) { openedUrl = url; }

        bool answer(string msg)
        {
            messages.Add(msg);
            // Throws InvalidOperationException when no answers are left in the queue.
            return answers.Dequeue();
        }
    }
}
