/*
 * Defines what a plugin exposes: a dockable tool window, a name, menu path and version, widget and
 * license flags, and start, close and run hooks.
 */
using DarkUI.Docking;

namespace FenvaRa
{
    public interface IPlugin
    {
        DarkToolWindow pluginUI { get; set; }

        bool isWidget { get; }
        string Name { get; }
        string MenuPath { get; }
        string gcsVersion { get; }

        bool isLicenseValidated { get; set; }


        void RunOnStart();
        void RunOnClose();
        void Run();
    }
}
