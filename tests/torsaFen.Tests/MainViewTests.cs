using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FenvaRa;
using Xunit;

namespace torsaFen.Tests
{
    /// <summary>
    /// The main window as the program starts it, in a folder whose Plugins/ holds a plugin that
    /// fits and one too new.
    /// </summary>
    public class StartedMainView : IDisposable
    {
        public readonly MainView View = Start();

        private static MainView Start()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), previous = Directory.GetCurrentDirectory();
            SamplePlugin.Build(Path.Combine(folder, "Plugins"), "Fits", "1.0.0.0", "1.0.0");
            SamplePlugin.Build(Path.Combine(folder, "Plugins"), "TooNew", "1.0.0.0", "1.0.1");
            Directory.SetCurrentDirectory(folder);
            MainView view = new MainView();
            view.Show();
            Directory.SetCurrentDirectory(previous);
            return view;
        }

        public void Dispose()
        {
            View.Dispose();
        }
    }

    public class MainViewTests : IClassFixture<StartedMainView>
    {
        private readonly MainView _view;

        public MainViewTests(StartedMainView started)
        {
            _view = started.View;
        }

        private ToolStripMenuItem Item(string text)
        {
            return _view.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>().Prepend(m)).Single(i => i.Text == text);
        }

        [Fact]
        public void PluginsLoadAtStartOnlyWhenTheirVersionFits()
        {
            Assert.Equal(true, AppDomain.CurrentDomain.GetData("Fits started"));
            Assert.Null(AppDomain.CurrentDomain.GetData("TooNew started"));
            Assert.Equal(2, PluginLoader.InstalledPluginsInfo.Count);
        }

        [Fact]
        public void PluginsMenuEntryRunsIt()
        {
            ToolStripItem entry = Item("Plugins").DropDownItems.Cast<ToolStripItem>().Single();

            entry.PerformClick();

            Assert.Equal(new object[] { "Fits", true }, new[] { entry.Text, AppDomain.CurrentDomain.GetData("Fits ran") });
        }
    }
}
