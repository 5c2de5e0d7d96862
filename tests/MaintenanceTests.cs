/*
 * Runs SqlCeDBMaintaincePlugin through CourierEngine with the VERIFY, BACKUP, COMPACT and REPAIR
 * parameters, answering its dialogs from TestGUI's queue and checking the messages it shows. One
 * test runs every action on a healthy database and checks that it still works afterwards. The
 * other test overwrites the middle of the database file, then expects VERIFY and COMPACT to report
 * the damage and REPAIR to give back a usable database with some rows lost.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CourierPluginMaintaince;
using Courier.NET.engine;
using MelveLin.util;
using Xunit;

namespace Courier.Tests
{
    public class MaintenanceTests
    {
        TestGUI gui = TestGUI.start();

        /// <summary>
        /// The dialogs take the answers in order; the number of answers must match the number of
        /// dialogs, because a missing answer makes Dequeue throw and a leftover one is used by the
        /// next run.
        /// </summary>
        bool run(string parameter, params bool[] answers)
        {
            foreach (bool answer in answers) gui.answers.Enqueue(answer);
            return CourierEngine.Instance.runPlugin("SqlCeDBMaintaincePlugin", parameter);
        }

        /// <summary>A table of many pages whose middle is then overwritten.</summary>
        void damageDB()
        {
            DBHelper.executeQuery("CREATE TABLE BIG (ID INT, V NVARCHAR(400))");
            // The table gets 3000 rows, each with 200 hex characters from 100 random bytes, so the
            // table fills many pages and the middle of the file holds table data.
            DBHelper.executeQuery("WITH RECURSIVE c(x) AS (SELECT 1 UNION ALL SELECT x + 1 FROM c WHERE x < 3000) INSERT INTO BIG SELECT x, hex(randomblob(100)) FROM c");
            // The connection is closed so that the file can be opened for writing and the damage
            // is found on the next connection.
            CourierEngine.Instance.getDBConnection().Close();
            using (FileStream f = File.OpenWrite("courier6.sdf"))
            {
                // An 8192-byte run of one filler byte is written at half the file's length.
                f.Position = f.Length / 2;
                f.Write(Enumerable.Repeat((byte)0x5A, 8192).ToArray(), 0, 8192);
            }
        }

        [Fact]
        public void eachActionRunsOnTheDatabaseAndTheConnectionComesBack()
        {
            // Declining the first dialog makes the run return false, and only that question is
            // recorded.
            Assert.False(run("VERIFY", false));
            Assert.Single(gui.messages);

            Assert.True(run("VERIFY", true));
            Assert.Equal("Проверка базы данных успешно завершена! Ошибок не обнаружено!", gui.messages.Last());

            int formsOpen = Application.OpenForms.Count;
            File.Delete("backup/courier6.sdf");
            Assert.True(run("BACKUP", true, false));
            Assert.True(File.Exists("backup/courier6.sdf"));
            // At the message, one more form was open than after the run, so the backup shows a
            // form while it works and then closes it.
            Assert.Equal(formsOpen + 1, gui.formsOpenAtMessage);
            Assert.Equal(formsOpen, Application.OpenForms.Count);
            Assert.True(run("COMPACT", true, false));
            Assert.Equal("База данных успешно оптимизирована!", gui.messages.Last());
            Assert.True(run("REPAIR", true));
            Assert.Equal("База данных не нуждается в восстановлении!", gui.messages.Last());
            // The REFERENCE data is still read after backup, compacting and repair.
            Assert.Equal("6.0", DBHelper.executeQuery("SELECT REF_VALUE FROM REFERENCE")[0]["REF_VALUE"]);
        }

        [Fact]
        public void aDamagedDatabaseIsFoundRefusedForCompactingAndRepairedWithLoss()
        {
            damageDB();
            run("VERIFY", true);
            Assert.Equal("Вероятно, база данных повреждена и нуждается в восстановлении!", gui.messages.Last());
            run("COMPACT", true);
            Assert.StartsWith("База данных содержит ошибки", gui.messages.Last());

            // Three answers are needed: the repair first reports an error, shown as the
            // second-to-last message, and then reports the database restored with possible loss.
            run("REPAIR", true, false, true);
            Assert.StartsWith("Ошибка восстановления базы данных", gui.messages[gui.messages.Count - 2]);
            Assert.Equal("База данных восстановлена (возможна незначительная потеря данных)!", gui.messages.Last());
            run("VERIFY", true);
            Assert.StartsWith("Проверка базы данных успешно завершена", gui.messages.Last());
            long rows = (long)DBHelper.executeQuery("SELECT COUNT(*) AS N FROM BIG")[0]["N"];
            // At least one of the 3000 rows survives the repair, and at least one is lost.
            Assert.InRange(rows, 1, 2999);
        }
    }
}
