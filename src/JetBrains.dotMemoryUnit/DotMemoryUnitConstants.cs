using System;
using JetBrains.dotMemoryUnit.Properties;

namespace JetBrains.dotMemoryUnit
{
  public static class DotMemoryUnitConstants
  {
    /// <summary>
    /// Product version in semantic versioning format.
    /// </summary>
    public static readonly Version Version = new Version(3, 2);

    /// <summary>
    /// Product technical name.
    /// </summary>
    public const string ProductTechnicalName = "dotMemoryUnit";

    /// <summary>
    /// Product name.
    /// </summary>
    public const string ProductPresentableName = "dotMemory Unit";

    public static string CreateHelpLink(string page) {
      if (page == null) {
        throw new ArgumentNullException("page");
      }

      // Only the major and minor parts of the version go into the link, for example 3.2.
      return String.Format(Resources.HelpLink_Template, Version.ToString(2), page);
    }
  }
}
