/*
 * Reflection helpers for calling the client object. The lookups turn a missing member into
 * ApplicationException. The call wrappers replace TargetInvocationException with the exception the
 * client actually threw or a wrapper around it, so callers see client failures directly.
 */
using System;
using System.Reflection;
using JetBrains.dotMemoryUnit.Kernel;

namespace JetBrains.dotMemoryUnit.Client
{
  internal static class ReflectionExtension
  {
    /// <summary>
    /// GetMethod with a Type[] matches public methods by exact parameter types. Passing no types
    /// finds the parameterless overload.
    /// </summary>
    public static MethodInfo GetMethodChecked(this Type type, string name, params Type[] parameterTypes)
    {
      var method = type.GetMethod(name, parameterTypes);
      if (method == null)
        throw new ApplicationException("Inconsistent api. Framework is newer than the launcher.");
      return method;
    }

    /// <summary>
    /// Here the Type[] describes indexer parameters, so an empty array selects an ordinary
    /// property.
    /// </summary>
    public static PropertyInfo GetPropertyChecked(this Type type, string name, params Type[] parameterTypes)
    {
      var property = type.GetProperty(name, parameterTypes);
      if (property == null)
        throw new ApplicationException("Inconsistent api. Framework is newer than the launcher.");
      return property;
    }

    public static void Invoke(this object instance, MethodBase method, params object[] args)
    {
      try
      {
        method.Invoke(instance, args);
      }
      catch (TargetInvocationException e)
      {
        throw GetException(e);
      }
    }

    public static T Invoke<T>(this object instance, MethodBase method, params object[] args)
    {
      try
      {
        // A null result cast to a value type such as int throws NullReferenceException.
        return (T) method.Invoke(instance, args);
      }
      catch (TargetInvocationException e)
      {
        throw GetException(e);
      }
    }

    public static T InvokeGetProperty<T>(this object instance, PropertyInfo property, params object[] args)
    {
      try
      {
        return (T) property.GetValue(instance, args);
      }
      catch (TargetInvocationException e)
      {
        throw GetException(e);
      }
    }

    public static void InvokeSetProperty<T>(this object instance, PropertyInfo property, T value, params object[] args)
    {
      try
      {
        property.SetValue(instance, value, args);
      }
      catch (TargetInvocationException e)
      {
        throw GetException(e);
      }
    }

    /// <summary>
    /// An AssertTrafficException from the client is rethrown unchanged, so traffic assertion
    /// failures keep their type. Anything else is wrapped in DotMemoryUnitException, which falls
    /// back to the TargetInvocationException itself when there is no inner exception.
    /// </summary>
    private static Exception GetException(TargetInvocationException exception)
    {
      return AssertTrafficException.VersionSafeIs(exception.InnerException)
        ? exception.InnerException
        : new DotMemoryUnitException(exception.InnerException ?? exception);
    }
  }
}
