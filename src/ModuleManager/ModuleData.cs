using System;

namespace torsaFen.ModuleManager
{
    /// <summary>
    /// One module as the repository lists it.
    /// </summary>
    public class ModuleData
    {
        public Guid Guid;
        public string Title;
        public string Description;
        public string Company;
        public string ProductName;
        public string AssemblyVersion;
        public string FilePathUri;
    }
}
