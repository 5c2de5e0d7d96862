/*
 * Tests the ImportDocs dialog end to end: report XML files are written to the temp folder, handed
 * to the dialog through TestGUI's open-files answer, added and imported with button clicks, and
 * then checked in the dialog's list, in the single summary message and in the DOCS table. One file
 * is well formed and one is broken, so both the success path and the failure path are covered.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Courier.NET.util;
using MelveLin.util;
using Xunit;

namespace Courier.Tests
{
    public class ImportDocsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts with a freshly started
        /// engine and an empty database.
        /// </summary>
        TestGUI gui = TestGUI.start();

        string report(string name, string body)
        {
            string path = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllBytes(path, MNSXMLHeaderReaderTests.xml(body));
            return path;
        }

        ListView addAndImport(params string[] files)
        {
            ImportDocs dialog = new ImportDocs();
            dialog.Show();
            // TestGUI.showOpenFilesDlg returns this array, so it must be set before addBtn is
            // clicked.
            gui.filesToOpen = files;
            ((Button)dialog.Controls["addBtn"]).PerformClick();
            ((Button)dialog.Controls["importBtn"]).PerformClick();
            dialog.Hide();
            return (ListView)dialog.Controls["docsList"];
        }

        List<Dictionary<string, object>> docs() { return DBHelper.executeQuery("SELECT * FROM DOCS ORDER BY FILE_NAME"); }

        [Fact]
        public void theReadReportsAreListedAndStored()
        {
            string report5 = MNSXMLHeaderReaderTests.version5Report("1151001");
            // Compared with a.xml, b.xml has correction number 1 and no ИННЮЛ attribute, so its
            // INN column is expected to be empty.
            ListView list = addAndImport(report("a.xml", report5), report("b.xml", report5.Replace("НомКорр=\"0\"", "НомКорр=\"1\"").Replace(" ИННЮЛ=\"7701234567\"", "")));
            Assert.Equal(new[] { "a.xml", "1151001", "7701234567", "770101001", "21", "2023", "0" },
                list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
            Assert.Equal(new[] { "b.xml", "1151001", "", "770101001", "21", "2023", "1" },
                list.Items[1].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
            Assert.Equal("Импортировано документов: 2", gui.messages.Single());
            // The rows are ordered by FILE_NAME, so index 1 is b.xml, and its stored content must
            // match the file's bytes exactly.
            Assert.Equal("1", docs()[1]["CORR_NUM"]);
            Assert.Equal(File.ReadAllBytes(Path.Combine(Path.GetTempPath(), "b.xml")), docs()[1]["CONTENT"]);
        }

        [Fact]
        public void aFileThatFailsShowsItsErrorAndIsNotImported()
        {
            // The КНД value has no quotes, so the XML is malformed; the second column then holds
            // the error text instead of header data.
            ListView list = addAndImport(report("broken.xml", "<Файл><Документ КНД=1151001></Файл>"));
            Assert.NotEmpty(list.Items[0].SubItems[1].Text);
            Assert.Equal("Импортировано документов: 0", gui.messages.Single());
            Assert.Empty(docs());
        }
    }
}
