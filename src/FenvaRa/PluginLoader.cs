/*
 * Prepares and loads plugin assemblies. DeletePendingPlugins and ExtractPendingPlugins each act on
 * a list file in the current directory. Without admin rights they relaunch the application
 * elevated and return false so that plugins are not loaded; with admin rights they delete or
 * unpack the listed files and then remove the list. LoadPlugins loads each .dll in the plugin
 * directory and instantiates every concrete IPlugin type. It keeps only plugins whose minimum
 * version, compared through splitVersion and isPluginCompatible, does not exceed the running
 * product version.
 */
#undef DEBUG
using torsaFen;
using FenvaRa;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;

namespace FenvaRa
{
    public struct PluginInfo
    {
        public string PluginFileName { get; set; }
        public string PluginVersion { get; set; }
    }
    public class PluginLoader
    {
        public static List<PluginInfo> InstalledPluginsInfo;

        public static Tuple<int, int, int> splitVersion(string version)
        {
            try
            {
                if (version.Split('.').Length < 3)
                {
                    throw new Exception("Application version is not full.");
                }
                int major = Int32.Parse(version.Split('.')[0]);
                int minor = Int32.Parse(version.Split('.')[1]);
                int build = Int32.Parse(version.Split('.')[2]);

                return new Tuple<int, int, int>(major,minor,build);
            }
            catch (Exception) { }
            return null;
        }
        /// <summary>
        /// True when gcsVersion is at least minVersion, comparing major, then minor, then build:
        /// 2.3.1 against 2.2.9 is true because the minor is higher, 2.3.1 against 2.3.2 is false,
        /// and 1.9.9 against 2.0.0 is false. An unparsable version on either side returns false.
        /// </summary>
        public static bool isPluginCompatible(string gcsVersion, string minVersion)
        {
            Tuple<int, int, int> gcsVersionTuple = splitVersion(gcsVersion);
            Tuple<int, int, int> minVersionTuple = splitVersion(minVersion);

            if (gcsVersionTuple == null) return false;
            if (minVersionTuple == null) return false;

            if (gcsVersionTuple.Item1 > minVersionTuple.Item1) return true;

            if (gcsVersionTuple.Item1 >= minVersionTuple.Item1)
            {
                if (gcsVersionTuple.Item2 > minVersionTuple.Item2)
                {
                    return true;
                }
                else if (gcsVersionTuple.Item2 == minVersionTuple.Item2)
                {
                    if (gcsVersionTuple.Item3 >= minVersionTuple.Item3) { return true; }
                    else return false;
                }
            }
            else return false;

            return false;
        }
        /// <summary>
        /// Each line of to_be_deleted.txt names a plugin without extension, so line X removes
        /// Plugins\X.dll under the current directory and a missing file is skipped. An exception
        /// ends the loop, yet the list file is still deleted afterwards, so the remaining entries
        /// are not retried.
        /// </summary>
        public static bool DeletePendingPlugins(bool isAdmin)
        {
            string path = "to_be_deleted.txt";
            if (File.Exists(path)) // if there are deletion pending
            {
                if (!isAdmin) // try again with admin rights
                {
                    MainView.GetInstance().ExecuteAsAdmin();
                    return false; // to prevent loading plugins
                }

                // Open the file to read from.
                using (StreamReader sr = File.OpenText(path))
                {
                    try
                    {
                        string filename = "";
                        while ((filename = sr.ReadLine()) != null)
                        {
                            string pluginpath = Path.Combine(Directory.GetCurrentDirectory(), "Plugins", filename + ".dll");
                            if (File.Exists(pluginpath)) File.Delete(pluginpath);
                        }
                    }
                    catch
                    {
                        Console.WriteLine("Failed to delete .dll");
                    }
                }
                File.Delete(path); // for cleanup
            }
            return true;
        }
        /// <summary>
        /// Each line of to_be_updated.txt is a path to a zip archive, unpacked over the current
        /// directory with overwriting. Every listed archive that exists is deleted after the
        /// attempt, even when extraction failed, and a line naming no existing file is skipped.
        /// </summary>
        public static bool ExtractPendingPlugins(bool isAdmin)
        {
            string path = "to_be_updated.txt";
            if (File.Exists(path)) // if there are updates pending
            {
                if (!isAdmin) // try again with admin rights
                {
                    MainView.GetInstance().ExecuteAsAdmin();
                    return false; // to prevent loading plugins
                }

                // Open the file to read from.
                using (StreamReader sr = File.OpenText(path))
                {
                    try
                    {
                        string filename = "";
                        while ((filename = sr.ReadLine()) != null)
                        {
                            if (File.Exists(filename)) // zip file
                            {
                                try
                                {
                                    using (FileStream zipToOpen = File.OpenRead(filename))
                                    {
                                        using (ZipArchive archive = new ZipArchive(zipToOpen))
                                        {
                                            ExtractToDirectory(archive, Directory.GetCurrentDirectory(), true); // overwriting
                                        }
                                    }
                                }
                                catch (Exception) { }
                                
                                File.Delete(filename);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                File.Delete(path); // for cleanup
            }
            return true;
        }
        /// <summary>
        /// Returns null rather than an empty collection when the directory is missing;
        /// InstalledPluginsInfo is reset to an empty list first in either case.
        /// </summary>
        public static ICollection<IPlugin> LoadPlugins(string path = "Plugins")
        {
            InstalledPluginsInfo = new List<PluginInfo>();

            if (!Directory.Exists(path)) return null;
            string[] dllFileNames = Directory.GetFiles(path, "*.dll");

            ICollection<Assembly> assemblies = new List<Assembly>(dllFileNames.Length);
            foreach (string dllFile in dllFileNames)
            {
                // A file that is not a .NET assembly, such as a native library a plugin needs, is
                // no plugin and is passed over.
                AssemblyName an;
                try
                {
                    an = AssemblyName.GetAssemblyName(dllFile);
                }
                catch (BadImageFormatException)
                {
                    continue;
                }
                try
                {
                    // Loads by assembly name; a failure is reported to the user and that file
                    // contributes nothing.
                    Assembly assembly = Assembly.Load(an);
                    assemblies.Add(assembly);
                }
                catch
                {
                    DarkUI.Forms.DarkMessageBox.ShowError("Plugin " + an.Name + " is not compatible with current GCS version.", "Plugin not compatible");
                }
            }

            Type pluginType = typeof(IPlugin);
            ICollection<Type> pluginTypes = new List<Type>();
            foreach (Assembly assembly in assemblies)
            {
                if (assembly != null)
                {
                    try
                    {
                        foreach (Type type in assembly.GetTypes())
                        {
                            // Only concrete classes implementing IPlugin qualify, matched by the
                            // interface's full name.
                            if (!type.IsInterface && !type.IsAbstract && type.GetInterface(pluginType.FullName) != null)
                            {
                                pluginTypes.Add(type);
                            }
                        }
                    }
                    catch
                    {
                        // When GetTypes throws, no type from this assembly is taken, but the
                        // assembly is still recorded in InstalledPluginsInfo below.
                        System.Diagnostics.Trace.WriteLine("Unable to load plugins.");
                    }

                    InstalledPluginsInfo.Add(new PluginInfo()
                    {
                        PluginFileName = assembly.GetName().Name + ".dll",
                        PluginVersion = assembly.GetName().Version.ToString()
                    });
                }
            }

            ICollection<IPlugin> plugins = new List<IPlugin>(pluginTypes.Count);
            foreach (Type type in pluginTypes)
            {
                // Each plugin type needs a constructor with no arguments; the instance exists
                // before its version is checked, and an exception from creating it is not caught
                // here.
                IPlugin plugin = (IPlugin)Activator.CreateInstance(type);
                
                // gcsVersion is the plugin's minimum product version; a plugin that needs a newer
                // version is dropped without a message.
                if (isPluginCompatible(MainView.GetInstance().ProductVersion, plugin.gcsVersion))
                {
                    plugins.Add(plugin);
                }                
            }

            return plugins;
        }
        ///  <summary>
        /// Overloaded method extracts a zip archive to a specified directory and has a  <paramref name="overwrite"/> parameter.
        /// </summary>
        /// <param name="archive">The ZipArchive to extract.</param>
        /// <param name="destinationDirectoryName">The path to the directory to extract to.</param>
        /// <param name="overwrite">Specifies if  files should be overwritten when extracting.</param>
        public static void ExtractToDirectory(ZipArchive archive, string destinationDirectoryName, bool overwrite)
        {
            // Without overwrite the library's own extraction is used, which throws when a target
            // file already exists.
            if (!overwrite)
            {
                archive.ExtractToDirectory(destinationDirectoryName);
                return;
            }

            // The trailing separator keeps the prefix test below from accepting a sibling
            // directory: without it, a root of C:\app would also match C:\app2\x.dll.
            string destinationRoot = Path.GetFullPath(destinationDirectoryName);
            if (!destinationRoot.EndsWith(Path.DirectorySeparatorChar.ToString()) && !destinationRoot.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                destinationRoot += Path.DirectorySeparatorChar;

            foreach (ZipArchiveEntry file in archive.Entries)
            {
                string completeFileName = Path.GetFullPath(Path.Combine(destinationRoot, file.FullName));
                // An entry whose path, such as ..\x.dll, resolves outside the root throws, and
                // entries extracted before it stay on disk.
                if (!completeFileName.StartsWith(destinationRoot, StringComparison.OrdinalIgnoreCase))
                    throw new IOException("Extracting Zip entry would have resulted in a file outside the specified destination directory.");

                string directory = Path.GetDirectoryName(completeFileName);

                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                // Entries with an empty Name are directories, so only their folder is created.
                if (file.Name != "")
                    file.ExtractToFile(completeFileName, true);
            }
        }
    }
}
