/*
 * Runs maintenance on the courier6.sdf SQL Server Compact database after the user accepts a
 * warning: integrity check, repair, compaction or file backup, chosen by the plugin's text
 * parameter. execute closes the engine's connection before the chosen operation and asks for it
 * again afterwards. The static helpers create a fresh SqlCeEngine on the same data source each
 * time and take the GUI from CourierEngine.Instance. Compaction and repair first call verifyDB
 * silently, and both offer a uniquely named backup before altering the file.
 */
using System;
using System.Windows.Forms;
using MelveLin.engine;
using System.IO;
using System.Data.SqlServerCe;
using Courier.NET.engine;
using Courier.NET.GUI;

namespace CourierPluginMaintaince
{
    [Plugin]
    public class SqlCeDBMaintaincePlugin : IActionPlugin
    {
        /// <summary>
        /// Set on every execute call; the static operations do not read this field or gui.
        /// </summary>
        protected GenericArmEngine engine;
        protected CourierGUI gui;

        /// <summary>
        /// engine must be a CourierEngine, since the cast result is used directly. Declining the
        /// warning returns false without touching the connection. Otherwise true is returned, even
        /// when the parameter names none of the four operations and nothing is done.
        /// </summary>
        public bool execute(GenericArmEngine engine, String parameter)
        {
            this.engine = engine;
            gui = (engine as CourierEngine).getGUI();
            if (!gui.showWarningDlg("Обслуживание БД (проверка, сжатие, восстановление) должно по возможности проводиться квалифицированным пользователем. Продолжить?"))
                return false;
            // Closed before any operation runs; SqlCeEngine compaction and repair work on the
            // database file directly.
            engine.getDBConnection().Close();

            if(parameter.Equals("VERIFY"))
                verifyDB(false);
            else if(parameter.Equals("REPAIR"))
                repairDB();
            else if(parameter.Equals("COMPACT"))
                compactDB();
            else if(parameter.Equals("BACKUP"))
                backupDB(gui.showConfirmDlg("Создать резервную копию с уникальным именем?"));
            
            // Asked for again after the operation; the returned connection is not used here.
            engine.getDBConnection();
            
            return true;
        }

        /// <summary>
        /// Создание резервной копии базы данных
        /// </summary>
        /// <returns>Результат работы - true в случае успеха</returns>
        public static bool backupDB(bool uniqueName) {
            return backupDB(uniqueName, false);
        }

        /// <summary>
        /// silent suppresses only the success message; a failed copy still reports an error and
        /// returns false.
        /// </summary>
        public static bool backupDB(bool uniqueName, bool silent) {
            CourierGUI gui = CourierEngine.Instance.getGUI();
            CourierGUI.showProgressForm("Резервное копирование БД...", -1);
            bool result = false;
            try {
                Directory.CreateDirectory("backup");
                // Non-unique backups always reuse courier6.sdf, so each one replaces the previous
                // copy. Unique names embed the current time as yy-MM-dd_HH-mm-ss, so they differ
                // only down to the second.
                String backupName = uniqueName ? "courier6_" + DateTime.Now.ToString("yy-MM-dd_HH-mm-ss") + ".sdf" : "courier6.sdf";
                File.Copy("courier6.sdf", Application.StartupPath + "/backup/" + backupName, true);
                if (!silent) gui.showMessage("Создана резервная копия БД с именем " + backupName);
                result = true;
            } catch (Exception ex) {
                gui.showErrorMessage("Ошибка создания резервной копии БД", ex);
            }
            // Reached after both success and a caught failure, so the progress form is closed
            // either way.
            CourierGUI.hideProgressForm();
            return result;
        }
        
        protected static void compactDB() {
            CourierGUI gui = CourierEngine.Instance.getGUI();
            // A silent verify gates compaction: a database failing the enhanced check is not
            // compacted.
            if (!verifyDB(true)) {
                gui.showWarningMessage("База данных содержит ошибки нуждается в восстановлении!\r\nДо устранения ошибок ее оптимизация невозможна.");                
            } else {
                // The backup result is ignored; compaction proceeds even if the copy failed.
                if (gui.showConfirmDlg("Рекомендуется создать резервную копию БД перед оптимизацией!"))
                    backupDB(true);
                
                CourierGUI.showProgressForm("Сжатие и оптимизация БД...", -1);            
                SqlCeEngine engine = new SqlCeEngine("Data Source = courier6.sdf");                
                
                // Compacts in place: with no destination the compacted file replaces the source.
                engine.Compact(null);
                
                CourierGUI.hideProgressForm();
                
                gui.showMessage("База данных успешно оптимизирована!");
            }
        }

        protected static void repairDB() {
            CourierGUI gui = CourierEngine.Instance.getGUI();
            if (verifyDB(true)) {
                gui.showMessage("База данных не нуждается в восстановлении!");  
            } else {
                if (gui.showConfirmDlg("Рекомендуется создать резервную копию БД перед восстановлением!"))
                    backupDB(true);
                
                CourierGUI.showProgressForm("Восстановление БД...", -1);
                SqlCeEngine engine = new SqlCeEngine("Data Source = courier6.sdf");
                try {
                    //Сначала пробуем восстановить без потери данных
                    engine.Repair("Data Source = courier6.sdf", RepairOption.RecoverAllOrFail);
                    gui.showMessage("База данных успешно восстановлена!");
                } catch (Exception ex) {
                    // The lossy repair runs when the user answers Yes.
                    if (gui.showErrorDlg("Ошибка восстановления базы данных: " + ex.Message + "\r\nПроизвести восстановление БД с возможной потерей/порчей данных?")) {
                        try {
                            // RecoverAllPossibleRows keeps every readable row and may lose the
                            // rest; if it also fails, the repair ends with a support message.
                            engine.Repair("Data Source = courier6.sdf", RepairOption.RecoverAllPossibleRows);
                            gui.showMessage("База данных восстановлена (возможна незначительная потеря данных)!");
                        } catch (Exception ex2) {
                            gui.showErrorMessage("Восстановление завершилось ошибкой: " + ex2.Message + "\r\nОбратитесь в Службу Поддержки!");     
                        }
                    }
                } finally {
                    // Runs on every path out of the try, including a declined lossy repair.
                    CourierGUI.hideProgressForm();
                }
            }
        }
        
        /// <summary>
        /// Проверяет целостность бд
        /// </summary>
        /// <returns>true, если база в порядке</returns>
        protected static bool verifyDB(bool silent) {
            // silent is true when called by compactDB and repairDB, which act on the result
            // themselves. It is false for execute's VERIFY, which shows the outcome to the user.
            CourierGUI gui = CourierEngine.Instance.getGUI();
            CourierGUI.showProgressForm("Проверка целостности БД...", -1);
            SqlCeEngine engine = new SqlCeEngine("Data Source = courier6.sdf");
            // The progress form is hidden before any message appears.
            bool result = engine.Verify(VerifyOption.Enhanced);
            CourierGUI.hideProgressForm();
            if (silent) {
                return result;
            } else {
                if (!result) gui.showErrorMessage("Вероятно, база данных повреждена и нуждается в восстановлении!");
                else gui.showMessage("Проверка базы данных успешно завершена! Ошибок не обнаружено!");
                return result;
            }
        }
    }
}
