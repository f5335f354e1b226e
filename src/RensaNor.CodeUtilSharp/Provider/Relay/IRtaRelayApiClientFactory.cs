/*
 * Creates an IRtaRelayApi client for the given relay address.
 */
using System;

namespace RensaNor.CodeUtilSharp.Provider.Relay;

internal interface IRtaRelayApiClientFactory
{
    IRtaRelayApi CreateClient(Uri address);
}
