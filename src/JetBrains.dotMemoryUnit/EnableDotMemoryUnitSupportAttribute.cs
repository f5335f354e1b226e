/*
 * An empty attribute that can be applied only to assemblies.
 */
using System;

namespace JetBrains.dotMemoryUnit
{
  [AttributeUsage(AttributeTargets.Assembly)]
  public class EnableDotMemoryUnitSupportAttribute : Attribute
  {
  }
}
