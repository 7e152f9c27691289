using System;

namespace QUADETOR.Shared.Serialization
{
    /// <summary>
    /// The file format a Serializer reads and writes.
    /// </summary>
    public enum SerializationMode
    {
        Xml
    }
}
