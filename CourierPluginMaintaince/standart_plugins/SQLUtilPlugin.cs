/*
 * Runs as an action plugin that shows SQLUtilForm modally, ignoring both the engine and the
 * parameter it receives.
 */
using MelveLin.engine;

namespace CourierPluginMaintaince.standart_plugins
{
    /// <summary>
    /// SQLユーティリティ画面を開くプラグイン
    /// </summary>
    [Plugin]
    public class SQLUtilPlugin : IActionPlugin
    {
        #region IActionPlugin メンバ

        public bool execute(GenericArmEngine engine, string parameter)
        {
            // ShowDialog blocks until the form closes, and the using block then disposes the form.
            using (SQLUtilForm f = new SQLUtilForm())
            {
                f.ShowDialog();
            }

            // Returns true however the dialog was closed.
            return true;
        }

        #endregion
    }
}
