/*
 * Builds the main window's menu, where each Сервис item runs one engine plug-in by class name with
 * a fixed parameter, and runs the welcome plug-in when the window loads. Plug-ins call back into
 * the window for file dialogs, messages, Yes/No questions, a progress window and small icons. An
 * exception from a plug-in is caught in runPlugin and shown as an error box. The progress window
 * is static and shared by the whole process, while the icon list and its index map belong to this
 * window.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Courier.NET.engine;
using MelveLin.GUI;

namespace Courier.NET.GUI
{
    /// <summary>
    /// The main window: its menu runs the plug-ins, and it holds the dialogs that they ask.
    /// </summary>
    public class CourierGUI : GenericArmGUI
    {
        /// <summary>
        /// At most one progress window is referenced at a time: showProgressForm closes the
        /// previous one before making a new one, and hideProgressForm closes it and clears this
        /// field.
        /// </summary>
        static Form progressForm;
        /// <summary>
        /// Kept in step with smallIconIndexes, which maps each name to the position of its image in
        /// this list; only getSmallIconIndex adds to either.
        /// </summary>
        ImageList smallIcons = new ImageList();
        Dictionary<string, int> smallIconIndexes = new Dictionary<string, int>();

        public CourierGUI()
        {
            Text = "Курьер";
            Width = 800;
            Height = 600;
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("Файл");
            file.DropDownItems.Add("Выход", null, delegate { Close(); });
            ToolStripMenuItem service = new ToolStripMenuItem("Сервис");
            // Each row holds the menu caption, the plug-in's class name as the engine registers
            // it, and the parameter passed to it ("" for none).
            string[,] items = {
                { "Утилита работы с БД", "SQLUtilPlugin", "" },
                { "Проверка БД", "SqlCeDBMaintaincePlugin", "VERIFY" },
                { "Восстановление БД", "SqlCeDBMaintaincePlugin", "REPAIR" },
                { "Сжатие и оптимизация БД", "SqlCeDBMaintaincePlugin", "COMPACT" },
                { "Резервное копирование БД", "SqlCeDBMaintaincePlugin", "BACKUP" },
                { "Импорт документов", "ImportDocsPlugin", "" },
                { "Страница приветствия", "WelcomeNewUserPlugin", "" } };
            for (int i = 0; i < items.GetLength(0); i++)
            {
                // The values are copied into locals declared inside the loop so that each delegate
                // keeps its own row. Capturing i instead would make every item read the row at i's
                // final value, 7, which is out of range.
                string plugin = items[i, 1], parameter = items[i, 2];
                service.DropDownItems.Add(items[i, 0], null, delegate { runPlugin(plugin, parameter); });
            }
            menu.Items.Add(file);
            menu.Items.Add(service);
            MainMenuStrip = menu;
            Controls.Add(menu);
            // Goes through runPlugin so that a failing welcome page shows an error box instead of
            // stopping startup.
            Load += delegate { runPlugin("WelcomeNewUserPlugin", ""); };
        }

        /// <summary>Runs a plug-in; its failure is shown and the window stays.</summary>
        public void runPlugin(string name, string parameter)
        {
            try
            {
                // CourierEngine.Instance is set by the engine's constructor, so the engine must
                // exist before any plug-in runs. A name with no registered plug-in throws a
                // KeyNotFoundException from the engine's dictionary, which is caught below. The
                // bool result is not used here.
                CourierEngine.Instance.runPlugin(name, parameter);
            }
            catch (Exception ex)
            {
                // The error box shows this caption, a line break, and the exception's message.
                showErrorMessage("Ошибка исполнения модуля " + name, ex);
            }
        }

        /// <summary>The index of the icon in the small-icon list; each name is added once.</summary>
        public int getSmallIconIndex(string name)
        {
            // The first request for a name reads its 16-pixel icon through the shared cache. A
            // missing icon is replaced by a blank 16×16 bitmap, so the name still gets an index.
            // For example, asking for "a", "b", then "a" gives 0, 1, 0.
            if (!smallIconIndexes.ContainsKey(name))
            {
                smallIcons.Images.Add(iconsCache.getIcon(name, 16) ?? new System.Drawing.Bitmap(16, 16));
                smallIconIndexes[name] = smallIcons.Images.Count - 1;
            }
            return smallIconIndexes[name];
        }

        /// <summary>
        /// The indexes from getSmallIconIndex point into this list, so any control showing these
        /// icons must use it as its image list.
        /// </summary>
        public ImageList getSmallIconImageList()
        {
            return smallIcons;
        }

        /// <summary>The chosen file, or null when cancelled.</summary>
        public virtual string showOpenFileDlg(string title, string filter)
        {
            // With multiselect off, FileNames holds only the chosen file, so element 0 is that
            // file.
            string[] files = openFiles(title, filter, false);
            return files == null ? null : files[0];
        }

        /// <summary>The chosen files, or null when cancelled.</summary>
        public virtual string[] showOpenFilesDlg(string title, string filter)
        {
            return openFiles(title, filter, true);
        }

        string[] openFiles(string title, string filter, bool multiselect)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Title = title;
            dlg.Filter = filter;
            dlg.Multiselect = multiselect;
            // Cancelling or closing the dialog gives a result other than OK, and so null.
            return dlg.ShowDialog() == DialogResult.OK ? dlg.FileNames : null;
        }

        /// <summary>The chosen file, or null when cancelled.</summary>
        public virtual string showSaveFileDlg(string title, string filter, string fileName)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Title = title;
            dlg.Filter = filter;
            // Pre-fills the name shown in the dialog.
            dlg.FileName = fileName;
            return dlg.ShowDialog() == DialogResult.OK ? dlg.FileName : null;
        }

        public virtual void showErrorMessage(string msg)
        {
            // The window's title is used as the box's caption.
            MessageBox.Show(msg, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void showErrorMessage(string msg, Exception ex)
        {
            // ex must not be null, or reading ex.Message throws NullReferenceException.
            showErrorMessage(msg + "\r\n" + ex.Message);
        }

        public virtual void showWarningMessage(string msg)
        {
            MessageBox.Show(msg, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>The three questions below are answered Yes or No; true means Yes.</summary>
        public virtual bool showWarningDlg(string msg)
        {
            return ask(msg, MessageBoxIcon.Warning);
        }

        public virtual bool showConfirmDlg(string msg)
        {
            return ask(msg, MessageBoxIcon.Question);
        }

        public virtual bool showErrorDlg(string msg)
        {
            return ask(msg, MessageBoxIcon.Error);
        }

        bool ask(string msg, MessageBoxIcon icon)
        {
            // Only the Yes button gives true.
            return MessageBox.Show(msg, Text, MessageBoxButtons.YesNo, icon) == DialogResult.Yes;
        }

        /// <summary>Shows the progress window; a max of -1 shows a marquee.</summary>
        public static void showProgressForm(string text, int max)
        {
            // Closing any earlier window first keeps a single progress window on screen.
            hideProgressForm();
            progressForm = new Form();
            progressForm.Text = text;
            progressForm.FormBorderStyle = FormBorderStyle.FixedDialog;
            progressForm.StartPosition = FormStartPosition.CenterScreen;
            progressForm.ClientSize = new System.Drawing.Size(320, 40);
            ProgressBar bar = new ProgressBar();
            bar.SetBounds(10, 10, 300, 20);
            // -1 selects a marquee and leaves Maximum untouched. Any other value becomes Maximum;
            // a negative value other than -1 makes ProgressBar throw ArgumentOutOfRangeException.
            if (max == -1) bar.Style = ProgressBarStyle.Marquee;
            else bar.Maximum = max;
            progressForm.Controls.Add(bar);
            // Show is modeless, so the caller carries on at once. DoEvents lets the new window
            // paint before the caller's own work blocks the message loop.
            progressForm.Show();
            Application.DoEvents();
        }

        public static void hideProgressForm()
        {
            // Closing a form that was opened with Show also disposes it, and clearing the field
            // makes a second call do nothing.
            if (progressForm != null) progressForm.Close();
            progressForm = null;
        }
    }
}
