using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using Microsoft.CSharp;

namespace torsaFen.Tests
{
    /// <summary>Builds tiny plugin assemblies at test time.</summary>
    public static class SamplePlugin
    {
        /// <summary>
        /// Compiles folder/name.dll: assembly version <paramref name="version"/>, one IPlugin named
        /// <paramref name="name"/> whose gcsVersion is <paramref name="gcsVersion"/>; RunOnStart and Run
        /// set the AppDomain data "name started" and "name ran". Returns its path.
        /// </summary>
        public static string Build(string folder, string name, string version, string gcsVersion)
        {
            string source = "[assembly: System.Reflection.AssemblyVersion(\"" + version + "\")]\n"
                + "public class " + name + "Plugin : FenvaRa.IPlugin {\n"
                + "public DarkUI.Docking.DarkToolWindow pluginUI { get; set; }\n"
                + "public bool isWidget => false;\npublic string Name => \"" + name + "\";\n"
                + "public string MenuPath => \"Plugins\";\npublic string gcsVersion => \"" + gcsVersion + "\";\n"
                + "public bool isLicenseValidated { get; set; }\n"
                + "public void RunOnStart() { System.AppDomain.CurrentDomain.SetData(Name + \" started\", true); }\n"
                + "public void RunOnClose() { }\npublic void Run() { System.AppDomain.CurrentDomain.SetData(Name + \" ran\", true); }\n}\n";
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            return Compile(Path.Combine(folder, name + ".dll"), source, "System.dll", "System.Windows.Forms.dll",
                Path.Combine(bin, "torsaFen.exe"), Path.Combine(bin, "StandIns.dll"));
        }

        /// <summary>Compiles C# source to <paramref name="output"/> (.exe makes a program).</summary>
        public static string Compile(string output, string source, params string[] references)
        {
            var options = new CompilerParameters(references, output) { GenerateExecutable = output.EndsWith(".exe") };
            Directory.CreateDirectory(Path.GetDirectoryName(output));
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(options, source);
            if (results.Errors.HasErrors)
                throw new InvalidOperationException(string.Join("\n", results.Errors.Cast<CompilerError>()));
            return output;
        }
    }
}
