/*
 * Kinds of update a relay device can receive, with zero left as Unspecified.
 */
namespace RensaNor.CodeUtilSharp.Provider.Relay;

internal enum UpdateType
{
    Unspecified = 0,
    Application = 1,
    Bootstrap = 2,
    Filesystem = 3,
    RadioBl = 4,
    RadioSd = 5,
    RadioApp = 6,
}
