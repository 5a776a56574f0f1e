/*
 * DoSimulation replays saved equipment files through a provider's translations, one file per call.
 * It looks for files named <Alias>_*.xml under the provider's BasePath\data, reads the next one in
 * turn and renames it with a done_ prefix. Then, for each translation, it stores the result in the
 * provider's Trans and calls SendSimulation.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using NordeTra;

namespace ZenmeZa
{
    public class DataTools
    {
        Random rnd = new Random();
        /// <summary>
        /// Rotation index into the matching files. Renamed files drop out of the search, so the
        /// list shrinks: with 3 files and idx 2, the third is read and idx becomes 3. The next call
        /// finds 2 files and restarts at 0.
        /// </summary>
        private int idx = 0;
        public bool DoSimulation(ILABProvider provider)
        {
            bool b = false;

            UTF8Encoding encoder = new UTF8Encoding();

            provider.Trans.TimeStamp = DateTime.Now;
            provider.Trans.SubPath = string.Format("ResultType_{0}", Convert.ToChar(rnd.Next(65, 89)));
            provider.Trans.FileName = string.Format("{0}.xml", DateTime.Now.Ticks);

            byte[] buffer = encoder.GetBytes(string.Format("<?xml version='1.0'?><xml>oxfordSCI: {0}</xml>".Replace('\'', '"'), DateTime.Now.Ticks));
            try
            {
                string basePath = "";
                List<OnDoTranslate> translates = new List<OnDoTranslate>();

                LABProvider p = (LABProvider)provider.DataObject;
                if (p != null)
                {
                    basePath = p.BasePath;
                }
                // A null DataObject makes this loop throw, and the outer catch returns false.
                foreach (OnDoTranslate t in p.TranslateDocs)
                {
                    translates.Add(t);
                }

                string[] files = Directory.GetFiles(basePath + @"\data\", string.Format("{0}_*.xml", provider.Alias));
                if (files.Length > 0)
                {
                    if (idx >= files.Length) idx = 0;
                    string file = files[idx];
                    idx++;
                    Console.WriteLine("TreadFile.{0}: {1}", provider.GetType(), file);
                    try
                    {
                        // If reading fails, buffer keeps the generated placeholder document and
                        // the translations still run on it.
                        using (FileStream stm = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            buffer = new byte[stm.Length];
                            stm.Read(buffer, 0, (int) stm.Length);
                        }
                        FileInfo fi = new FileInfo(file);
                        fi.MoveTo(fi.DirectoryName + string.Format(@"\{0}_{1}", "done", fi.Name));
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("DoSome: {0}, {1}", GetType(), ex.ToString());
                    }
                    foreach (OnDoTranslate t in translates)
                    {
                        try
                        {
                            provider.Trans.Bytes = t.Process(buffer);
                            // The requisition id is copied from each translation, not only from
                            // the first.
                            provider.Trans.requisitionid = t.requisitionid;
                            provider.Trans.FileExtension = t.FileExtension;
                            provider.Trans.FileName = Guid.NewGuid().ToString();
                            if (t.SubPath.Length > 0)
                                provider.Trans.SubPath = t.SubPath;

                            provider.SendSimulation();
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("oxfordSCI.DoSomethingForTest error: {0}", ex.ToString());
                        }
                    }
                }
                // True even when no file matched.
                b = true;
            }
            catch (Exception ex)
            {
                b = false;
                Console.WriteLine(string.Format("{0}, {1} test is stopped", ex.Message, provider.GetPluginName()));
            }
            return b;
        }
    }
}
