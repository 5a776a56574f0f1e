using ZenmeZa;
using System.Diagnostics;

namespace NordeTra
{
    public static class Logger
    {
        /// <summary>
        /// Listeners for this source are bound through its name in NordeTra.exe.config.
        /// </summary>
        private static TraceSource _default = new TraceSource("NordeTra");
        public static Tracer Default { get; private set; }

        static Logger()
        {
            Default = new Tracer(_default);
        }
    }
}
