using BinarySerialization;
using Microsoft.Extensions.Logging;

namespace RensaNor.CodeUtilSharp.Internal;

internal static class BinarySerializerLoggingExtensions
{
    /// <summary>
    /// Logs every member the serializer writes or reads, at trace level, and returns the serializer.
    /// </summary>
    public static BinarySerializer AttachLogger(this BinarySerializer serializer, ILogger logger)
    {
        serializer.MemberSerialized += (_, e) =>
            logger.LogTrace("Serialized {Member} at {Offset}: {Value}", e.MemberName, e.Offset, e.Value);
        serializer.MemberDeserialized += (_, e) =>
            logger.LogTrace("Deserialized {Member} at {Offset}: {Value}", e.MemberName, e.Offset, e.Value);
        return serializer;
    }
}
