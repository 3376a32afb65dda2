// Stand-in for the Crestron runtime (Crestron.SimplSharp.CrestronIO): the processor's file system,
// kept in a folder on this machine. CRESTRON_ROOT points it elsewhere (tests and runs that must
// start clean); otherwise it is ~/.crestron.
using System;

namespace Crestron.SimplSharp.CrestronIO
{
    public static class Directory
    {
        public static string GetApplicationRootDirectory()
        {
            string root = Environment.GetEnvironmentVariable("CRESTRON_ROOT");
            if (string.IsNullOrEmpty(root))
                root = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".crestron");
            return root;
        }

        public static void CreateDirectory(string path) { System.IO.Directory.CreateDirectory(path); }
    }

    public static class File
    {
        public static bool Exists(string path) { return System.IO.File.Exists(path); }

        public static string ReadAllText(string path) { return System.IO.File.ReadAllText(path); }

        public static void WriteAllText(string path, string contents) { System.IO.File.WriteAllText(path, contents); }
    }
}
