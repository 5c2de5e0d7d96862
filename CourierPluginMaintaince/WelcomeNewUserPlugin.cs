/*
 * Builds the start-up welcome page. The template chosen by getAbnTypeRelatedFileName is read as
 * Windows-1251 text, and its ###new_user### marker is replaced by a message that depends on
 * whether the local organization has a code. The result is saved to tmp/page.htm and opened in the
 * GUI.
 */
using System;
using MelveLin.util;
using Courier.NET.engine;
using MelveLin.engine;
using MelveLin.GUI;
using Courier.NET.util;
using System.IO;
using System.Windows.Forms;
using System.Text;

namespace CourierPluginMaintaince {
    /// <summary>
    /// Плагин, запускаемый при старте программы для того, чтобы оценить потребности пользователя и предложить ему необходимые действия
    /// </summary>
    [Plugin]
    public class WelcomeNewUserPlugin : IActionPlugin {

        /// <summary>
        /// Forwards to the CourierEngine overload; an engine of any other type arrives there as
        /// null.
        /// </summary>
        public bool execute(GenericArmEngine engine, String parameter) {
            return execute(engine as CourierEngine, parameter);
        }

        public bool execute(CourierEngine engine, String parameter) {
            String fileName = engine.getAbnTypeRelatedFileName(Application.StartupPath + "/html/welcome.htm");
            StreamReader reader = new StreamReader(fileName, Encoding.GetEncoding(1251));
            StringBuilder sb = new StringBuilder(reader.ReadToEnd());

            // A null or empty organization code is taken as a freshly created account; the chosen
            // text passes through filterHTML before insertion.
            sb.Replace("###new_user###",
                HTMLHelper.filterHTML(String.IsNullOrEmpty(engine.LocalOrganization.code) ?
                "Программа определила, что Вы зашли под вновь созданной учетной записью. Нижеперечисленные пункты помогут настроить ее." :
                "Вы находитесь под уже созданной учетной записью. Нижеперечисленные пункты помогут Вам создать и сконфигурировать новую учетную запись в дополнение к уже существующим", false, false)
            );            
            
            String html = sb.ToString();
            reader.Close();
            // Written in the same code page as the template, overwriting any earlier page.htm.
            StreamWriter writer = new StreamWriter(Application.StartupPath + "/tmp/page.htm", false, Encoding.GetEncoding(1251));
            writer.Write(html);
            writer.Close();

            GenericArmGUI.getInstance().openUrl(Application.StartupPath + "/tmp/page.htm");
            
            return true;
        }
    }
}
