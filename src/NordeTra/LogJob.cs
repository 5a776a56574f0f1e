using System;

namespace NordeTra
{
    public class LogJob
    {
        public event EventHandler doCommand;
        public LogJob()
        {
        }
        /// <summary>
        /// The domain is unloaded again, so repeated calls leave none behind.
        /// </summary>
        public void Show()
        {
            AppDomain domain = AppDomain.CreateDomain("monitor");
            AppDomain.Unload(domain);
        }
        /// <summary>
        /// Suits a timer callback; handlers receive null EventArgs.
        /// </summary>
        public void DoSomething(object stateInfo)
        {
            Console.Write("Alive {0}.job,", this.GetType());
            if (doCommand != null)
                doCommand(this, null);
        }
    }
}
