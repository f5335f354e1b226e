using System.Net;
using System.Net.NetworkInformation;
using RensaNor.CodeUtilSharp.Networking;
using RensaNor.CodeUtilSharp.Provider.Legacy;
using RensaNor.CodeUtilSharp.Provider.Relay;

namespace RensaNor.CodeUtilSharp.Tests;

public class NetworkingAndErrorTests
{
    [Fact]
    public void LoopbackInterfaceBroadcastsOnItsSubnet()
    {
        var loopback = NetworkInterface.GetAllNetworkInterfaces()
            .First(i => i.NetworkInterfaceType == NetworkInterfaceType.Loopback);

        var broadcast = loopback.GetIPProperties().GetBroadcastAddresses();

        Assert.Equal([IPAddress.Parse("127.255.255.255")], broadcast);
    }

    [Fact]
    public void RelayUriHasTheReaderAddressAsItsHost()
    {
        Assert.Equal(new Uri("http://127.0.0.1/"), IPAddress.Loopback.BuildUri().Uri);
        Assert.Equal(new Uri("http://[::1]/"), IPAddress.IPv6Loopback.BuildUri().Uri);
    }

    [Fact]
    public void ThrowIfErrorThrowsOnlyForANegativeCode()
    {
        CodeUtilException.ThrowIfError(0);
        CodeUtilException.ThrowIfError(5, "positive results are counts");

        var e = Assert.Throws<CodeUtilException>(() => CodeUtilException.ThrowIfError(-3));
        Assert.Equal((-3, "CodeUtil error: -3"), (e.ErrorCode, e.Message));
        Assert.Equal("Failed to close", Assert.Throws<CodeUtilException>(() => CodeUtilException.ThrowIfError(-1, "Failed to close")).Message);
    }
}
