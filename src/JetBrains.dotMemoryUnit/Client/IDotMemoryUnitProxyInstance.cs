/*
 * Contract for supplying a DotMemoryUnitProxy instance plus two DotMemoryUnitException values, one
 * for failed initialization and one for the NotUnderDmu case.
 */
using JetBrains.dotMemoryUnit.Client.Interface;
using JetBrains.dotMemoryUnit.Properties;
using JetBrains.dotMemoryUnit.Util;

namespace JetBrains.dotMemoryUnit.Client
{
  internal interface IDotMemoryUnitProxyInstance
  {
    DotMemoryUnitProxy Instance { get; }
    DotMemoryUnitException InitializationIsFailedException{ get; }
    DotMemoryUnitException NotUnderDmuException { get; }
  }
}
