using System;
using System.IO;

namespace Melvivex.Tests
{
    /// <summary>
    /// Temporary folders and the small files the tests give the program.
    /// </summary>
    public static class TestFiles
    {
        public static string BinFolder
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "melvivex-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// A plain (not encrypted) client file, as MelvivexClientManager.Read accepts it.
        /// </summary>
        public static void WriteClientFile(string path, string client_id)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<clients>\n" +
                "  <client id=\"" + client_id + "\" name=\"Test school\">\n" +
                "    <server type=\"QS\" host=\"127.0.0.1\" />\n    <server type=\"TL\" host=\"127.0.0.1\" />\n" +
                "  </client>\n</clients>\n");
        }

        /// <summary>
        /// Reads a file the program still holds open for writing.
        /// </summary>
        public static string ReadShared(string path)
        {
            if (!File.Exists(path))
            {
                return string.Empty;
            }
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
