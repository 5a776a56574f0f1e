using ZenmeZa;

namespace ObbeTia
{
    class FragmentClass
    {
        public FragmentClass() 
        {
        }
    }
    /// <summary>
    /// One shared Tracer over the "ObbeTia" trace source, created once by the static constructor.
    /// </summary>
    public static class Logger
    {
        private static System.Diagnostics.TraceSource _default = new System.Diagnostics.TraceSource("ObbeTia");

        public static Tracer Default { get; private set; }

        static Logger()
        {
            Default = new Tracer(_default);
        }
    }
}
