/*
 * Opens the ImportDocs dialog modally; execute returns true whatever the dialog's outcome, and the
 * parameter is unused.
 */
using Courier.NET.engine;
using MelveLin.engine;
using Courier.NET.util;
using MelveLin.GUI;

namespace CourierPluginMaintaince.standart_plugins {
    [Plugin]
    public class ImportDocsPlugin : IActionPlugin {
        public bool execute(GenericArmEngine engine, string parameter) {
            return execute(engine as CourierEngine, parameter);
        }

        public bool execute(CourierEngine engine, string parameter) {
            ImportDocs dlg = new ImportDocs();
            dlg.ShowDialog();
            
            return true;
        }
    }
}
