// Stand-in for Windows Script Host's shortcuts (IWshRuntimeLibrary): Save writes the shortcut as a
// small text file at its path, one "Property=value" line each.
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string Description { get; set; }
        string IconLocation { get; set; }
        string WorkingDirectory { get; set; }
        void Save();
    }

    public class WshShell
    {
        public object CreateShortcut(string PathLink) => new Shortcut { path = PathLink };

        class Shortcut : IWshShortcut
        {
            internal string path;

            public string TargetPath { get; set; }
            public string Description { get; set; }
            public string IconLocation { get; set; }
            public string WorkingDirectory { get; set; }

            public void Save()
            {
                File.WriteAllLines(path, new[] { "TargetPath=" + TargetPath, "Description=" + Description, "IconLocation=" + IconLocation, "WorkingDirectory=" + WorkingDirectory });
            }
        }
    }
}
