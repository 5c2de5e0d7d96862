using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MelveLin.GUI
{
    /// <summary>
    /// Icons read once from icons/&lt;size&gt;/&lt;name&gt; in the program's folder; a missing one is null.
    /// </summary>
    public class IconsCache
    {
        Dictionary<string, Image> icons = new Dictionary<string, Image>();

        public Image getIcon(string name, int size)
        {
            string path = Path.Combine(Application.StartupPath, "icons", size.ToString(), name);
            if (!icons.ContainsKey(path)) icons[path] = File.Exists(path) ? Image.FromFile(path) : null;
            return icons[path];
        }
    }
}
