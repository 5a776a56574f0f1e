/*
 * Builds one shared tracer for AlviZa code in the static constructor, from a TraceSource named
 * "AlviZa", and exposes it through the read-only Default property.
 */
using System.Diagnostics;

namespace AlviZa
{
    public static class Logger
    {

        private static TraceSource _default = null;


        public static ZenmeZa.Tracer Default
        {
            get;
            private set;
        }
        static Logger()
        {
            _default = new System.Diagnostics.TraceSource("AlviZa");
            Default = new ZenmeZa.Tracer(_default);


        }

    }


}
