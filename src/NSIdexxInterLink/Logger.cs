/*
 * Builds one shared Tracer over a TraceSource named IdexxInterLink.IVLS when the class is first
 * used.
 */
using System.Diagnostics;
using ZenmeZa;

namespace NSIdexxInterLink
{
    public static class Logger
    {
        public static Tracer Default { get; private set; }

        static Logger()
        {
            TraceSource source = new TraceSource("IdexxInterLink.IVLS");
            Default = new Tracer(source);
        }
    }
}
