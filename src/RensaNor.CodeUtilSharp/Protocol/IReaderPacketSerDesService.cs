/*
 * Reads a ReaderPacket from a stream and writes one to a stream, each as a cancellable
 * asynchronous call.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace RensaNor.CodeUtilSharp.Protocol;

public interface IReaderPacketSerDesService
{
    Task<ReaderPacket> ParsePacketAsync(Stream stream, CancellationToken cancellationToken = default);
    Task SerializePacketAsync(Stream stream, ReaderPacket payload, CancellationToken cancellationToken = default);
}
