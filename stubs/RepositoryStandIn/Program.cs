// Stand-in for the module repository server: an HTTP server on 127.0.0.1 serving the module list
// and the module zips from a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace RepositoryStandIn
{
    /// <summary>
    /// Usage: RepositoryStandIn.exe PORT FOLDER. At http://127.0.0.1:PORT/gcs-manager/ModuleStorage/
    /// it serves FOLDER/modules.json (a JSON array of modules whose FilePathUri is a zip file name
    /// in FOLDER) with each FilePathUri made into this server's address of that zip, and below it
    /// the zips themselves. Anything else is answered 404.
    /// </summary>
    public static class Program
    {
        private const string RepositoryPath = "/gcs-manager/ModuleStorage/";

        public static void Main(string[] args)
        {
            string prefix = "http://127.0.0.1:" + args[0] + RepositoryPath;
            string folder = args[1];
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("Module repository at " + prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string path = context.Request.Url.AbsolutePath;
                string file = path.StartsWith(RepositoryPath) ? Path.Combine(folder, path.Substring(RepositoryPath.Length)) : null;
                byte[] body = new byte[0];
                if (path == RepositoryPath)
                {
                    var json = new JavaScriptSerializer();
                    var modules = json.Deserialize<List<Dictionary<string, object>>>(File.ReadAllText(Path.Combine(folder, "modules.json")));
                    foreach (var module in modules)
                    {
                        module["FilePathUri"] = prefix + module["FilePathUri"];
                    }
                    body = Encoding.UTF8.GetBytes(json.Serialize(modules));
                    context.Response.ContentType = "application/json";
                }
                else if (file != null && file.EndsWith(".zip") && File.Exists(file))
                {
                    body = File.ReadAllBytes(file);
                    context.Response.ContentType = "application/zip";
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                Console.WriteLine(context.Request.HttpMethod + " " + path + " " + context.Response.StatusCode);
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
