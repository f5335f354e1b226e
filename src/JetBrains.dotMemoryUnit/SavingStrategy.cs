namespace JetBrains.dotMemoryUnit
{
  /// <summary>
  /// Specifies conditions for saving memory dumps
  /// </summary>
  public enum SavingStrategy
  {
    /// <summary>
    /// Saving strategy is not set, <see cref="DotMemoryUnitAttribute.SavingStrategy"/>
    /// specifies default value.
    /// </summary>
    /// <seealso cref="DotMemoryUnitAttribute.SavingStrategy"/>
    NotSet,
    /// <summary>
    /// Save snapshots only in case of <see cref="Assert.CheckFailedException"/> was thrown.
    /// </summary>
    OnCheckFail,
    /// <summary>
    /// Save snapshots in case of any assert fail (including traffic checks).
    /// </summary>
    OnAnyFail,
    /// <summary>
    /// Never save snapshots.
    /// </summary>
    Never
  }
}
