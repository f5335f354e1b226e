/*
 * Reads and writes ReaderPacket values on a stream through a single BinarySerializer, which the
 * constructor creates and attaches to the given logger. Both methods pass the stream and token
 * straight to the serializer and return its task unawaited, so errors surface when the caller
 * awaits.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using BinarySerialization;
using RensaNor.CodeUtilSharp.Internal;
using Microsoft.Extensions.Logging;

namespace RensaNor.CodeUtilSharp.Protocol;

public sealed class ReaderPacketSerDesService : IReaderPacketSerDesService
{
    private readonly BinarySerializer _serializer;

    public ReaderPacketSerDesService(ILogger logger)
    {
        _serializer = new BinarySerializer().AttachLogger(logger);
    }

    public Task<ReaderPacket> ParsePacketAsync(Stream stream, CancellationToken cancellationToken)
    {
        return _serializer.DeserializeAsync<ReaderPacket>(stream, cancellationToken);
    }

    public Task SerializePacketAsync(Stream stream, ReaderPacket payload, CancellationToken cancellationToken)
    {
        return _serializer.SerializeAsync(stream, payload, cancellationToken);
    }
}
