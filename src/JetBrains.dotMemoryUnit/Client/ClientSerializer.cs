using System;
using System.Linq;

namespace JetBrains.dotMemoryUnit.Client
{
    /// <summary>
    /// Serializes data between processes.
    /// Use this serializer to guarantee that serialization approach will changed transparently for you in future. 
    /// </summary>
    public static class ClientSerializer
    {
        /// <summary>
        /// Every method passes straight to StandardSerializer, so callers do not depend on the
        /// format used.
        /// </summary>
        public static TR Call<T, TR>(T @object, Func<byte[], byte[]> func)
        {
            return StandardSerializer.Call<T, TR>(@object, func);
        }

        /// <summary>
        /// This serializer must be used because it is bound to the current version, while form NuGet can be diffragent
        /// </summary>
        public static T Cast<T>(object instance)
        {
            // Used by AttributeHelper to convert attributes matched by name from another copy of
            // the assembly into T.
            return StandardSerializer.Cast<T>(instance);
        }

        /// <summary>
        /// Serializes specified object to an array of bytes.
        /// </summary>
        public static byte[] Serialize<T>(T @object)
        {
            return StandardSerializer.Serialize(@object);
        }

        /// <summary>
        /// Deserializes specified data to an object of type <typeparamref name="T"/>.
        /// </summary>
        public static T Deserialize<T>(byte[] data)
        {
            return StandardSerializer.Deserialize<T>(data);
        }
    }
}
