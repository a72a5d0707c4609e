// Stand-in for the Unity engine, which can't run here: only the members that TaiPE_Lib calls.
using System;
using System.IO;

namespace UnityEngine
{
    public class Object
    {
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Application
    {
        // Both default to the running program's folder; a caller can point them elsewhere.
        public static string dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string persistentDataPath = dataPath;
    }

    public static class Resources
    {
        // Reads the file under dataPath/Resources/ whose path, less its extension, is path; null when there is none.
        public static Object Load(string path)
        {
            string full = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
            {
                return new TextAsset { text = File.ReadAllText(file) };
            }
            return null;
        }
    }

    public static class Debug
    {
        public static void LogWarning(object message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
