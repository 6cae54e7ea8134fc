// Stand-in for Unity's UnityEngine.Caching (engine not available headless): downloaded bundles are kept as files
// under Application.persistentDataPath/bundles, one per url (scheme left out) and version.
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Caching
    {
        static readonly object gate = new object();

        public static bool ready { get { return true; } }

        static string Dir { get { return Path.Combine(Application.persistentDataPath, "bundles"); } }

        static string FileFor(string url, int version)
        {
            int scheme = url.IndexOf("://");
            string key = scheme >= 0 ? url.Substring(scheme + 3) : url;
            char[] bad = Path.GetInvalidFileNameChars().Concat(new[] { ':', '?', '&' }).ToArray();
            foreach (char c in bad) key = key.Replace(c, '_');
            return Path.Combine(Dir, key + "." + version);
        }

        public static bool IsVersionCached(string url, int version)
        {
            lock (gate) return File.Exists(FileFor(url, version));
        }

        /// <summary>
        /// Always reports success here; Unity's ClearCache returns false when cached bundles are in
        /// use.
        /// </summary>
        public static bool ClearCache()
        {
            lock (gate) if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
            return true;
        }

        internal static byte[] Read(string url, int version)
        {
            lock (gate) return File.Exists(FileFor(url, version)) ? File.ReadAllBytes(FileFor(url, version)) : null;
        }

        internal static void Write(string url, int version, byte[] data)
        {
            lock (gate)
            {
                Directory.CreateDirectory(Dir);
                File.WriteAllBytes(FileFor(url, version), data);
            }
        }
    }
}
