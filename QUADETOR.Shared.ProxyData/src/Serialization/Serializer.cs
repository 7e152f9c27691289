using System;
using System.IO;
using System.Xml.Serialization;

namespace QUADETOR.Shared.Serialization
{
    /// <summary>
    /// Loads and saves one object per file in a directory; a relative directory is taken from the
    /// program's folder.
    /// </summary>
    public class Serializer<T> where T : class
    {
        public Serializer(string directory, SerializationMode mode)
        {
            // Xml is the only mode.
            _directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, directory);
        }

        /// <summary>
        /// Returns null when the file is missing or cannot be read, so callers fall back to
        /// defaults.
        /// </summary>
        public T Load(string fileName)
        {
            try
            {
                using (FileStream stream = File.OpenRead(Path.Combine(_directory, fileName)))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Overwrites the file, creating the directory when needed.
        /// </summary>
        public void Save(T obj, string fileName)
        {
            Directory.CreateDirectory(_directory);
            using (FileStream stream = File.Create(Path.Combine(_directory, fileName)))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, obj);
            }
        }

        private readonly string _directory;
    }
}
