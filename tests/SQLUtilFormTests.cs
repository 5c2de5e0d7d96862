/*
 * Drives SQLUtilForm by finding its controls by name: the database tree and its context menu, the
 * script box, the tool strip buttons, the log and the result grid. The tests check that tree
 * commands fill the script box, that a SELECT fills the grid and switches to its tab, that a
 * script is split into statements, and that an error stops the script unless ignoreErrorsBtn is
 * checked.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using CourierPluginMaintaince;
using Courier.NET.engine;
using MelveLin.util;
using Xunit;

namespace Courier.Tests
{
    public class SQLUtilFormTests
    {
        TestGUI gui = TestGUI.start();
        SQLUtilForm form = new SQLUtilForm();

        /// <summary>
        /// The search includes nested containers and takes the first match; a name that is not
        /// found makes the [0] index throw.
        /// </summary>
        T find<T>(string name) where T : Control { return (T)form.Controls.Find(name, true)[0]; }

        ToolStripItem button(string name) { return find<ToolStrip>("toolStrip1").Items[name]; }

        string runScript(string sql)
        {
            find<TextBox>("sqlScriptBox").Text = sql;
            button("execSQLBtn").PerformClick();
            return find<RichTextBox>("logBox").Text;
        }

        [Fact]
        public void treeContextMenuAndSelectFillTheGrid()
        {
            TreeView tree = find<TreeView>("dbStructTree");
            // Table nodes sit two levels below the root, and each table node's children are its
            // column names.
            TreeNode reference = tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "REFERENCE");
            Assert.Equal(new[] { "REF_CATEGORY", "REF_KEY", "REF_VALUE" }, reference.Nodes.Cast<TreeNode>().Select(n => n.Text));
            tree.SelectedNode = reference;
            tree.ContextMenuStrip.Items["SELECTTOP100ToolStripMenuItem"].PerformClick();
            Assert.Equal("SELECT TOP(100) * FROM REFERENCE", find<TextBox>("sqlScriptBox").Text);

            button("execSQLBtn").PerformClick();
            DataTable table = (DataTable)find<DataGridView>("dbGrid").DataSource;
            Assert.Equal("DB_VERSION", table.Rows[0]["REF_KEY"]);

            ((ToolStripDropDownButton)button("utilBtn")).DropDownItems["utilScriptItem"].PerformClick();
            button("execSQLBtn").PerformClick();
            Assert.Equal("6.0", ((DataTable)find<DataGridView>("dbGrid").DataSource).Rows[0]["REF_VALUE"]);
        }

        [Fact]
        public void scriptRunsEachStatementAndOnlyASelectGoesToTheGrid()
        {
            // Leading line breaks, an empty statement between ";;" and line breaks between
            // statements are all accepted.
            Assert.Contains("Успешно", runScript("\r\n CREATE TABLE T (A INT);;INSERT INTO T VALUES (1);\r\nINSERT INTO T VALUES (2);"));
            runScript("  select count(*) AS N from T");
            // A lowercase select with leading spaces still counts as a SELECT: the grid tab (index
            // 1) is selected, and COUNT comes back as a long.
            Assert.Equal(1, find<TabControl>("tabControl1").SelectedIndex);
            Assert.Equal(2L, ((DataTable)find<DataGridView>("dbGrid").DataSource).Rows[0]["N"]);
        }

        [Fact]
        public void aFailingStatementStopsTheScriptAndIsShownUnlessErrorsAreIgnored()
        {
            string log = runScript("CREATE TABLE T (A INT); INSERT INTO NOPE VALUES (1); INSERT INTO T VALUES (2)");
            Assert.Contains("ОШИБКА", log);
            Assert.DoesNotContain("Успешно", log);
            // T exists but is empty: CREATE TABLE ran, the INSERT into NOPE failed, and the INSERT
            // after it never ran.
            Assert.Equal(0L, DBHelper.executeQuery("SELECT COUNT(*) AS N FROM T")[0]["N"]);
            Assert.Equal(new[] { "Исполнение скрипта прекращено из-за ошибки!" }, gui.messages);

            ((ToolStripButton)button("ignoreErrorsBtn")).Checked = true;
            // With errors ignored, the failure is still logged, but no new message appears, and
            // the next INSERT adds the one row.
            Assert.Contains("ОШИБКА", runScript("INSERT INTO NOPE VALUES (1); INSERT INTO T VALUES (2)"));
            Assert.Single(gui.messages);
            Assert.Equal(1L, DBHelper.executeQuery("SELECT COUNT(*) AS N FROM T")[0]["N"]);
        }
    }
}
