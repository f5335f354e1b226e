/*
 * Asynchronous UDP client interface: receiving yields a UdpReceiveResult carrying the sender's
 * endpoint, and sending takes a datagram with or without an explicit destination.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace RensaNor.CodeUtilSharp.Networking;

public interface IAsyncUdpClient : IDisposable
{
    ValueTask<UdpReceiveResult> ReceiveAsync(CancellationToken cancellationToken);

    ValueTask<int> SendAsync(ReadOnlyMemory<byte> datagram, CancellationToken cancellationToken = default);

    ValueTask<int> SendAsync(ReadOnlyMemory<byte> datagram, IPEndPoint endPoint, CancellationToken cancellationToken = default);
}
