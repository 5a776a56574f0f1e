/*
 * Holds one shared Tracer, created once in the static constructor around a TraceSource named
 * AlvoVo and exposed as Logger.Default.
 */
using ZenmeZa;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace AlvoVo
{
    public static class Logger
    {
        private static TraceSource _default = new TraceSource("AlvoVo");        
        public static Tracer Default { get; private set; }
      
        static Logger()
        {
            Default = new Tracer(_default);
        }     
    }
}
