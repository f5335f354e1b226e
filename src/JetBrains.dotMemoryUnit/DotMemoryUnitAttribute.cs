using System;
using System.Runtime.Serialization;
using System.Text;
using JetBrains.dotMemoryUnit.Properties;

namespace JetBrains.dotMemoryUnit
{
  [DataContract(Name = "DotMemoryUnitAttribute")]
  [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
  public class DotMemoryUnitAttribute : Attribute {
    internal const int LimitNotSet = -1;

    /// <summary>
    /// Fallback used by the getters below for unset flags: 5 workspaces and 200 MiB, that is
    /// 209,715,200 bytes.
    /// </summary>
    public static readonly DotMemoryUnitAttribute Default = new DotMemoryUnitAttribute {
      SavingStrategy = SavingStrategy.OnCheckFail, WorkspaceNumberLimit = 5, DiskSpaceLimit = 1024 * 1024 * 200, // 200 mb
      CollectAllocations = false, FailIfRunWithoutSupport = true
    };

    [DataMember(Name = "SavingStrategy")]
    private SavingStrategy mySavingStrategy;

    [DataMember(Name = "Directory")]
    private string myDirectory;

    /// <summary>
    /// -1 means unset; the setters reject negatives, so a set value can never collide with it.
    /// </summary>
    [DataMember(Name = "WorkspaceNumberLimit")]
    private int myWorkspaceNumberLimit = LimitNotSet;

    [DataMember(Name = "DiskSpaceLimit")]
    private long myDiskSpaceLimit = LimitNotSet;

    [DataMember(Name = "CollectAllocations")]
    private bool? myCollectAllocations;

    [DataMember(Name = "FailIfRunWithoutSupport")]
    private bool? myFailIfRunWithoutSupport;

    /// <summary>
    /// True once any single setting is given explicitly.
    /// </summary>
    internal bool Valid
    {
      get {
        return mySavingStrategy != SavingStrategy.NotSet 
          || myWorkspaceNumberLimit != LimitNotSet
          || myDiskSpaceLimit != LimitNotSet
          || myDirectory != null
          || myCollectAllocations.HasValue
          || myFailIfRunWithoutSupport.HasValue;
      }
    }

    /// <summary>
    /// These return the raw nullable value, so callers can tell an unset flag from one set to false
    /// and fall back to outer scopes.
    /// </summary>
    internal bool? GetCollectAllocations() {
      return myCollectAllocations;
    }

    internal bool? GetFailIfRunWithoutSupport() {
      return myFailIfRunWithoutSupport;
    }
    
    /// <summary>
    /// Allows to choose whether to save snapshot in the workspace when check is <see cref="Memory.Dirty">dirty</see>
    /// or when <see cref="TestCleanup"/> method of test fixture is called.
    /// </summary>
    public SavingStrategy SavingStrategy
    {
      get { return mySavingStrategy; }
      set
      {
        // NotSet is reserved to mean unset; allowing it here would make Valid wrong.
        if (value == SavingStrategy.NotSet)
        {
          throw new ArgumentOutOfRangeException("value", Resources.DotMemoryUnitAttribute_SavingStrategy_NotSet);
        }

        mySavingStrategy = value;
      }
    }

    /// <summary>
    /// In addition to existing test workspaces, 
    /// the limit of new test workspaces the testing framework can create in one test session.
    /// </summary>
    public int WorkspaceNumberLimit
    {
      get { return myWorkspaceNumberLimit; }
      set {
        if (value < 0) {
          throw new ArgumentOutOfRangeException("value", "Should not be less than zero");
        }

        myWorkspaceNumberLimit = value;
      }
    }

    /// <summary>
    /// Starting with second test workspace, 
    /// the limit of disk space that will be occupied by test workspaces within one test session.
    /// </summary>
    public long DiskSpaceLimit
    {
      get { return myDiskSpaceLimit; }
      set {
        if (value < 0L) {
          throw new ArgumentOutOfRangeException("value", "Should not be less than zero");
        }

        myDiskSpaceLimit = value;
      }
    }

    /// <summary>
    /// Target directory that will be used to store test workspaces.
    /// </summary>
    public string Directory
    {
      get { return myDirectory; }
      set { myDirectory = value; }
    }

    /// <summary>
    /// Allows to instruct dotMemory to collect all allocations for the run,
    /// this way allocation stack traces will be presented in a memory snapshot.
    /// </summary>
    public bool CollectAllocations {
      // The public getters mix in the defaults and so hide whether the value was set.
      get { return myCollectAllocations ?? Default.CollectAllocations; }
      set { myCollectAllocations = value; }
    }

    /// <summary>
    /// All checks calls with disabled dotMemory context will fail.
    /// It allows to detect instance when tests run without dotMemory agent.
    /// </summary>
    public bool FailIfRunWithoutSupport {
      get { return myFailIfRunWithoutSupport ?? Default.FailIfRunWithoutSupport; }
      set { myFailIfRunWithoutSupport = value; }
    }

    /// <inheritdoc/>
    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      sb.AppendLine("Directory: " + this.Directory);
      sb.AppendLine("Save on: " + this.SavingStrategy.ToString());
      sb.AppendLine("Workspace number limit: " + this.WorkspaceNumberLimit.ToString());
      sb.AppendLine("Disk space limit: " + this.DiskSpaceLimit.ToString());
      sb.AppendLine("Collect allocations: " + this.CollectAllocations.ToString());
      sb.AppendLine("FailIfRunWithoutSupport: " + this.FailIfRunWithoutSupport.ToString());
      return sb.ToString();
    }
  }
}
