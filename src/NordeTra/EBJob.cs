using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Timers;

namespace NordeTra
{
    public class EBJob
    {
        public event EventHandler doCommand;
        public EBJob()
        {
        }
        /// <summary>
        /// The created domain is unloaded again; repeated calls leave none behind.
        /// </summary>
        public void Show()
        {
            AppDomain domain = AppDomain.CreateDomain("monitor");
            AppDomain.Unload(domain);
        }
        /// <summary>
        /// Has the signature of a TimerCallback. The handler gets a null EventArgs.
        /// </summary>
        public void DoSomething(object stateInfo)
        {
            Console.Write("Alive {0}.job,", this.GetType());
            if (doCommand != null)
                doCommand(this, null);
        }
    }
}
