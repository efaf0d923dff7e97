using System.IO;
using System.Linq;
using FenvaRa;
using Xunit;

namespace torsaFen.Tests
{
    public class MainViewTests
    {
        [Fact]
        public void PluginsLoadOnlyWhenTheirVersionFits()
        {
            if (MainView.GetInstance() == null)
                new MainView();
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Plugins");
            SamplePlugin.Build(folder, "Fits", "1.0.0.0", "1.0.0");
            SamplePlugin.Build(folder, "TooNew", "1.0.0.0", "1.0.1");

            var plugins = PluginLoader.LoadPlugins(folder);

            Assert.Equal(new[] { "Fits" }, plugins.Select(p => p.Name));
            Assert.Equal(2, PluginLoader.InstalledPluginsInfo.Count);
        }
    }
}
