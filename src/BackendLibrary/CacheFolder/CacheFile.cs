using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace BackendLibrary.CacheFolder
{
    /// <summary>
    /// Files under the platform's storage path, written with DataContractSerializer; every
    /// [DataContract] type of the assembly is a known type, so derived model types round-trip.
    /// </summary>
    internal static class CacheFile
    {
        private static readonly object WriteLock = new object();

        private static readonly Type[] KnownTypes = typeof(CacheFile).Assembly.GetTypes()
            .Where(t => t.IsDefined(typeof(DataContractAttribute), false) && !t.ContainsGenericParameters).ToArray();

        internal static string PathOf(string name)
        {
            return Path.Combine(LpBackend.Instance.PlatformConfiguration.StoragePath, name);
        }

        internal static void Save(string name, object value)
        {
            string path = PathOf(name);
            lock (WriteLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (FileStream stream = File.Create(path))
                {
                    new DataContractSerializer(value.GetType(), KnownTypes).WriteObject(stream, value);
                }
            }
        }

        /// <summary>
        /// Null when the file is missing or unreadable.
        /// </summary>
        internal static T Load<T>(string name) where T : class
        {
            try
            {
                lock (WriteLock)
                {
                    using (FileStream stream = File.OpenRead(PathOf(name)))
                    {
                        return (T)new DataContractSerializer(typeof(T), KnownTypes).ReadObject(stream);
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
