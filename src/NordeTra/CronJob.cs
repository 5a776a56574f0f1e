using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace NordeTra
{
    public class CronJob
    {

        public event EventHandler doCommand;
        public CronJob()
        {
        }
        /// <summary>
        /// Creates a domain and unloads it again, so repeated calls leave none behind.
        /// </summary>
        public void Show()
        {
            AppDomain domain = AppDomain.CreateDomain("monitor");
            AppDomain.Unload(domain);
        }
        /// <summary>
        /// Timer-callback signature. doCommand handlers get null as their EventArgs.
        /// </summary>
        public void DoSomething(object stateInfo)
        {
            Console.Write("Alive {0}.job,", this.GetType());
			if (doCommand!=null)
				doCommand(this,null);
        }
    }
}
