/*
 * Creates the engine, which sets CourierEngine.Instance, before the main window, whose Load runs a
 * plug-in through it.
 */
using System;
using System.Windows.Forms;
using Courier.NET.engine;
using Courier.NET.GUI;

namespace Courier.NET
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            new CourierEngine();
            Application.Run(new CourierGUI());
        }
    }
}
