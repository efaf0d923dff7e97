/*
 * Fetches the list of available modules as JSON from a module repository through one lazily
 * created shared instance. The address comes from the ModuleRepositoryUri setting when it is set,
 * and otherwise from the built-in base address. A non-OK status yields null, while network and
 * JSON errors propagate to the caller.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Utilities;

namespace torsaFen.ModuleManager
{
    public sealed class RepositoryClient
    {
        private static RepositoryClient _repositoryClient = null;

        //Web Publicly accesible
        private const string BASE_URI = "https://modules.example/gcs-manager/ModuleStorage/";

        private RepositoryClient()
        {
        }

        public static RepositoryClient GetInstance()
        {
            if (_repositoryClient == null)
            {
                _repositoryClient = new RepositoryClient();
            }

            return _repositoryClient;
        }

        public async Task<List<ModuleData>> GetAllModules()
        {
            // A new HttpClient is built on every call and disposed, with its response, at the end.
            using HttpClient httpClient = new HttpClient(new HttpClientHandler());
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            var uri = Settings.Instance["ModuleRepositoryUri"] ?? BASE_URI;
            using var response = await httpClient.GetAsync(uri);
            // Only status 200 is accepted; any other status, including other 2xx codes, returns
            // null.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ModuleData>>(await response.Content.ReadAsStringAsync());
            }
            return null;
        }
    }
}
