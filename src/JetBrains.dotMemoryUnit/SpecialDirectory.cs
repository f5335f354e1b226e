namespace JetBrains.dotMemoryUnit
{
  /// <summary>
  /// Special directories see <see cref="DotMemoryUnitAttribute.DumpsDirectory"/>
  /// </summary>
  public static class SpecialDirectory
  {
    /// <summary>
    /// A leading "&lt;" marks a path as a special folder placeholder instead of a literal path.
    /// </summary>
    internal const string SpecialFolderSign = "<";
    /// <summary>
    /// Special dir for {User} folder.
    /// </summary>
    public const string User = SpecialFolderSign + "User>";
    /// <summary>
    /// Special dir for LocalAppData folder of the current user.
    /// </summary>
    public const string LocalAppData = SpecialFolderSign + "LocalAppData>";
    /// <summary>
    /// Special dir for CommonAppData folder for all users.
    /// </summary>
    public const string CommonAppData = SpecialFolderSign + "CommonAppData>";
  }
}
