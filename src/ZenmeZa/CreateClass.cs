/*
 * Copies embedded manifest resources with an .xml, .xsl, .dtd or .bat extension out of an assembly
 * into a folder. It creates the folder first and never overwrites a file already there. Each
 * resource is handled in its own try, so one failure is printed and the rest continue.
 */
using System;
using System.Reflection;
using System.IO;

namespace ZenmeZa
{
    public class CreateClass
    {
        public static void Create(string path, Assembly asm)
        {
            try
            {
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                foreach (string resource in asm.GetManifestResourceNames())
                {
                    Console.WriteLine("File: {0}, {1}, {2}", asm.GetName(), resource, path);

                    try
                    {
                        Type[] types = asm.GetTypes();
            
                        FileInfo fi = new FileInfo(resource);
                        // The length check rejects names with no extension, whose empty extension
                        // IndexOf would find at position 0.
                        if (".xml;.xsl;.dtd;.bat".IndexOf(fi.Extension.ToLower()) != -1 && fi.Extension.Length > 0)
                        {
                            string data = new StreamReader(asm.GetManifestResourceStream(resource)).ReadToEnd();
                            asm.GetManifestResourceInfo(resource);
                            string[] rec = resource.Split('.');
                            // Strips the text before the first dot: a resource "A.B.x.xsl" is
                            // saved as "B.x.xsl".
                            string extFileName = resource.Remove(0, rec[0].Length + 1);
                            Console.WriteLine("Save:{0}, {1}",extFileName, rec[0]);
                            // Files already on disk are kept as they are, so edited copies survive
                            // later runs.
                            if(!File.Exists(path + @"\" + extFileName))
                            {
                                using (StreamWriter stm = new StreamWriter(path + @"\" + extFileName))
                                {
                                    stm.Write(data);
                                }
                            }
                        }
                        
                    }
                    catch(Exception ex)
                    {
                        Console.WriteLine("ERR: {0}", ex.ToString());
                    }
                    Console.WriteLine("RES: {0}", resource);
                }
            }
            catch (Exception ex) {
                Console.WriteLine(" create: {0}", ex.ToString());
            }
        }
    }
}
