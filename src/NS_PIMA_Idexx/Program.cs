using System;
using System.Windows.Forms;
using ZenmeZa;

namespace NS_PIMA_Idexx
{
    /// <summary>
    /// Runs the PIMS window on the thread the plug-in starts (NSIdexx.StartExe); the plug-in waits for
    /// instance and then hooks its events.
    /// </summary>
    public static class Program
    {
        public static PIMSScr instance;

        [STAThread]
        public static void Run(object o)
        {
            ThreadParam param = (ThreadParam)o;
            param.Run();
            instance = new PIMSScr(param.ID.ToString());
            Application.Run(instance);
        }
    }
}
