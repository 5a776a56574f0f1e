using System;                           
using System.Collections.Generic;       


namespace NordeTra
{
    public class ToolsClass    
    {
        /// <summary>
        /// Creates an instance of type only if one of its interfaces has the same simple name as T;
        /// namespaces are not compared. Returns null when none match.
        /// </summary>
        public static object GetPlugin<T>(List<Object> tList, Type type, string file)
        {
            Object p = null;
            Console.WriteLine("");
            Console.WriteLine("\tLook in: {0}, {1}", type.Name, file);
            foreach (Type iface in type.GetInterfaces())
            {
                Console.WriteLine("\t\tInterface:{0}={1}, ({2}={3})", iface.Name, typeof(T).Name, iface, typeof(T));
                if (iface.Name.Equals(typeof(T).Name))
                {
                    Console.WriteLine("\t\t\ttry.new.load: {0}", type.Name);
                    // An instance is created for every matching interface, so p ends up as the
                    // last one created.
                    p = Activator.CreateInstance(type);
                    foreach (var method in type.GetMethods())
                    {
                        Console.WriteLine("\t\tMethod: {0}", method.Name);
                        // The match ignores case, but GetMethod below looks the name up exactly,
                        // so an overload with the same name makes that lookup throw an ambiguity
                        // error.
                        if (method.Name.Equals("Run", StringComparison.CurrentCultureIgnoreCase))
                        {
                            try
                            {
                                // The instance is added once for each method named Run, so
                                // overloads add duplicates.
                                tList.Add(p);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("\t\t\tRun.list.error: {0}", ex.Message);
                            }
                            try
                            {
                                // Run is invoked with no arguments; a Run with parameters fails
                                // here and the error is only written to the console.
                                type.GetMethod(method.Name).Invoke(p, null);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("\t\t\tRun.error: {0}", ex.Message);
                            }
                        }
                    }
                }

            }
            return p;
        }
    }


}
