/*
 * Tries once, on construction, to create the client and wrap it in a DotMemoryUnitProxy, and
 * records the outcome for DotMemoryUnitProxy's static members. Exactly one of the three fields
 * ends up non-null. It is the proxy on success, NotUnderDmuException when the factory returns
 * null, or InitializationIsFailedException when any step throws.
 */
using System;
using System.Reflection;
using JetBrains.dotMemoryUnit.Kernel;
using JetBrains.dotMemoryUnit.Properties;
using JetBrains.dotMemoryUnit.Util;

namespace JetBrains.dotMemoryUnit.Client
{
  internal class DotMemoryUnitProxyInstance : IDotMemoryUnitProxyInstance
  {
    private readonly DotMemoryUnitException myInitializationIsFailedException;
    private readonly DotMemoryUnitException myNotUnderDmuException;
    private readonly DotMemoryUnitProxy myCachedInstance;

    public DotMemoryUnitProxyInstance()
    {
      try
      {
        var client = Contract.CreateDotMemoryUnitClient();
        if (client != null)
        {
          myCachedInstance = new DotMemoryUnitProxy(client);
          return;
        }

        // Reached only when the factory returned null. The exception is built here but is thrown
        // later by AssertWithSupport.
        var nameOfAttribute = typeof(DotMemoryUnitAttribute).Name + "." + Util.@nameof<DotMemoryUnitAttribute>.Property(_ => _.FailIfRunWithoutSupport);
        var message = string.Format(Resources.RunNotUnderDmu_Exception_Template,
          nameOfAttribute,
          false,
          dotMemory.CheckMethodName,
          typeof(dotMemoryApi).Name,
          dotMemoryApi.IsEnabledPropertyName);
        myNotUnderDmuException = new DotMemoryUnitException(message);
      }
      catch (TargetInvocationException e)
      {
        // Reflection calls wrap the real failure, so the inner exception is kept as the cause when
        // there is one.
        myInitializationIsFailedException = new DotMemoryUnitException(Resources.InProcessServer_InitializationFailed, e.InnerException ?? e);
      }
      catch (Exception e)
      {
        myInitializationIsFailedException = new DotMemoryUnitException(Resources.InProcessServer_InitializationFailed, e);
      }
    }

    public DotMemoryUnitProxy Instance => myCachedInstance;

    public DotMemoryUnitException InitializationIsFailedException => myInitializationIsFailedException;

    public DotMemoryUnitException NotUnderDmuException => myNotUnderDmuException;
  }
}
