/*
 * Forwards test lifecycle calls and memory queries from test code to a client object that is
 * reached only through reflection. The constructor checks that the client is active, performs a
 * version handshake and resolves each client member by name and parameter types up front, so a
 * missing member fails at construction rather than mid-test. Static entry points go through
 * CurrentInstance, which holds either a ready proxy or the exception explaining why there is none.
 * Queries cross to the client as byte arrays, and the reply bytes are read back as result objects.
 * Static state tracks whether a test is running and on which thread, so memory calls made outside
 * TestStart/TestEnd throw.
 */
using System;
using System.Reflection;
using System.Threading;
using JetBrains.dotMemoryUnit.ByTypeGrouping;
using JetBrains.dotMemoryUnit.Client.Interface;
using JetBrains.dotMemoryUnit.Kernel;
using JetBrains.dotMemoryUnit.Properties;
using JetBrains.dotMemoryUnit.Util;

namespace JetBrains.dotMemoryUnit.Client
{
  internal class DotMemoryUnitProxy
  {
    private const string InitialVersionHandshakeMethodName = "InitialVersionHandshake";

    public const string AssertIsActive = nameof(AssertIsActive);
    public const string CollectAllocationsMethodName = "CollectAllocations";
    public const string TestStartMethodName = "TestStart";
    public const string TestEndMethodName = "TestEnd";
    public const string GetSnapshotMethodName = "GetSnapshot";
    public const string SaveWorkspaceMethodName = "SaveWorkspace";
    public const string SetTestFailedMethodName = "SetTestFailed";
    public const string SetTestFailedOnMemoryAssertMethodName = "SetTestFailedOnMemoryAssert";
    public const string EvaluateObjectSetMethodName = "EvaluateObjectSet";
    public const string EvaluateObjectSetGroupedByTypeMethodName = "EvaluateObjectSetGroupedByType";
    public const string EvaluateTrafficMethodName = "EvaluateTraffic";
    public const string EvaluateTrafficGroupedByTypeMethodName = "EvaluateTrafficGroupedByType";
    /// <summary>
    /// Stays -1 until the first TestStart. After that it holds the managed thread id of the most
    /// recent test start, which AssertSingleThread compares against.
    /// </summary>
    private static int ManagedThreadId = -1;

    /// <summary>
    /// Counts TestStart calls not yet matched by TestEnd; a positive value means a test is running.
    /// </summary>
    private static volatile int myIsInsideTest;
    private readonly object myClient;
    private readonly PropertyInfo myCollectAllocations;
    private readonly MethodInfo myTestStart;
    private readonly MethodInfo mySetTestFailed;
    private readonly MethodInfo myTestEnd;
    private readonly MethodInfo myGetSnapshot;
    private readonly MethodInfo mySaveWorkspace;
    private readonly MethodInfo mySetTestFailedOnMemoryAssert;
    private readonly MethodInfo myEvaluateObjectSet;
    private readonly MethodInfo myEvaluateObjectSetGroupedByType;
    private readonly MethodInfo myEvaluateTraffic;
    private readonly MethodInfo myEvaluateTrafficGroupedByType;
    /// <summary>
    /// Built when the type is initialized, and its constructor attempts to create the client, so
    /// CurrentInstance already knows whether support is available. The setter lets another
    /// implementation replace it.
    /// </summary>
    private static IDotMemoryUnitProxyInstance ourInstance = new DotMemoryUnitProxyInstance();

    public static IDotMemoryUnitProxyInstance CurrentInstance
    {
      get { return ourInstance; }
      set { ourInstance = value; }
    }

    /// <summary>
    /// The order is activity check, then handshake, then member lookup. Any member that cannot be
    /// found makes GetMethodChecked or GetPropertyChecked throw ApplicationException, and no proxy
    /// is built.
    /// </summary>
    public DotMemoryUnitProxy(object client)
    {
      myClient = client;
      var type = client.GetType();
      // This call goes through MethodInfo.Invoke directly rather than the Invoke extension. A
      // failure here therefore leaves as TargetInvocationException, which
      // DotMemoryUnitProxyInstance unwraps.
      type.GetMethodChecked(AssertIsActive).Invoke(myClient, null);
      InitialVersionHandshake(type);
      myCollectAllocations = type.GetPropertyChecked(CollectAllocationsMethodName);
      myTestStart = type.GetMethodChecked(TestStartMethodName, typeof(MethodBase));
      mySetTestFailed = type.GetMethodChecked(SetTestFailedMethodName);
      myTestEnd = type.GetMethodChecked(TestEndMethodName);
      myGetSnapshot = type.GetMethodChecked(GetSnapshotMethodName);
      mySaveWorkspace = type.GetMethodChecked(SaveWorkspaceMethodName, typeof(string));
      mySetTestFailedOnMemoryAssert = type.GetMethodChecked(SetTestFailedOnMemoryAssertMethodName);
      myEvaluateObjectSet = type.GetMethodChecked(EvaluateObjectSetMethodName, typeof(byte[]));
      myEvaluateObjectSetGroupedByType = type.GetMethodChecked(EvaluateObjectSetGroupedByTypeMethodName, typeof(byte[]));
      myEvaluateTraffic = type.GetMethodChecked(EvaluateTrafficMethodName, typeof(byte[]));
      myEvaluateTrafficGroupedByType = type.GetMethodChecked(EvaluateTrafficGroupedByTypeMethodName, typeof(byte[]));
    }

    /// <summary>
    /// Passes this framework's version constant to the client's handshake method that takes a
    /// Version. An exception thrown by the client reaches the caller already translated by Invoke.
    /// </summary>
    private void InitialVersionHandshake(Type clientType)
    {
      var method = clientType.GetMethodChecked(InitialVersionHandshakeMethodName, typeof(Version));
      myClient.Invoke<Version>(method, DotMemoryUnitConstants.Version);
    }

    /// <summary>
    /// True whenever a proxy exists; test state is not checked.
    /// </summary>
    public static bool IsEnabledSilent => CurrentInstance.Instance != null;

    /// <summary>
    /// Uses the same test as IsEnabledSilent, but when enabled it also throws
    /// DotMemoryUnitException if no test is running. When disabled it returns false without further
    /// checks.
    /// </summary>
    public static bool IsEnabled
    {
      get
      {
        var isEnabled = CurrentInstance.Instance != null;
        if (isEnabled)
          AssertIsInsideTest();
        return isEnabled;
      }
    }

    /// <summary>
    /// Throws the stored initialization failure if there is one. Otherwise it returns the cached
    /// proxy, which is null when no client was created.
    /// </summary>
    public static DotMemoryUnitProxy Instance
    {
      get
      {
        if (CurrentInstance.InitializationIsFailedException != null)
          throw CurrentInstance.InitializationIsFailedException;
        return CurrentInstance.Instance;
      }
    }

    /// <summary>
    /// A nested start is allowed only on the thread of the previous start. The thread id is
    /// recorded and the counter raised before the client is called, so inside-test checks already
    /// pass during the client's TestStart.
    /// </summary>
    public void TestStart(MethodBase testMethod)
    {
      if (IsInsideTest)
        AssertSingleThread();
      ManagedThreadId = Thread.CurrentThread.ManagedThreadId;
      ++myIsInsideTest;
      myClient.Invoke(myTestStart, testMethod);
    }

    public void SetTestFailed()
    {
      AssertIsInsideTest();
      myClient.Invoke(mySetTestFailed);
    }

    public void SetTestFailedOnMemoryAssert()
    {
      AssertIsInsideTest();
      myClient.Invoke(mySetTestFailedOnMemoryAssert);
    }

    /// <summary>
    /// Both checks run before the client call. The counter drops in finally, so a throwing client
    /// TestEnd still ends the test on this side.
    /// </summary>
    public void TestEnd()
    {
      AssertSingleThread();
      AssertIsInsideTest();
      try
      {
        myClient.Invoke(myTestEnd);
      }
      finally
      {
        --myIsInsideTest;
      }
    }

    /// <summary>
    /// Reads false and ignores writes when no proxy exists, instead of throwing.
    /// </summary>
    public static bool CollectAllocations
    {
      get => IsEnabledSilent && Instance.CollectAllocationsInternal;
      set
      {
        if (IsEnabledSilent)
          Instance.CollectAllocationsInternal = value;
      }
    }

    private bool CollectAllocationsInternal
    {
      get { return myClient.InvokeGetProperty<bool>(myCollectAllocations); }
      set { myClient.InvokeSetProperty(myCollectAllocations, value); }
    }

    /// <summary>
    /// Returns Snapshot.InvalidId when no proxy exists. Otherwise it runs the inside-test check and
    /// returns the id the client produces.
    /// </summary>
    public static int GetSnapshot()
    {
      /*Explicit Evaluation of IsEnabled (with or without throwing an exception) is not required, because of
        GetSnapshotInternal method invocation will be throw an exception */
      if (!IsEnabledSilent)
        return Snapshot.InvalidId;
      return Instance.GetSnapshotInternal();
    }

    private int GetSnapshotInternal()
    {
      AssertIsInsideTest();
      return myClient.Invoke<int>(myGetSnapshot);
    }

    /// <summary>
    /// Does nothing when no proxy exists.
    /// </summary>
    public static void SaveWorkspace(string directory)
    {
      /*Explicit Evaluation of IsEnabled (with or without throwing an exception) is not required, because of
        SaveWorkspaceInternal method invocation will be throw an exception */
      if (IsEnabledSilent)
        Instance.SaveWorkspaceInternal(directory);
    }

    private void SaveWorkspaceInternal(string directory)
    {
      AssertIsInsideTest();
      myClient.Invoke(mySaveWorkspace, directory);
    }

    /// <summary>
    /// AssertWithSupport throws when the run has no client. If initialization failed instead,
    /// AssertWithSupport passes and Instance throws the stored failure.
    /// </summary>
    public static MemoryInfo EvaluateObjectSet(Query[] queryLine)
    {
      AssertWithSupport();
      return Instance.EvaluateObjectSetInternal(queryLine);
    }

    private MemoryInfo EvaluateObjectSetInternal(Query[] queryLine)
    {
      AssertIsInsideTest();
      // The query line is serialized to bytes and handed to the client's byte[] method. The
      // returned bytes are then deserialized as MemoryInfo.
      return ClientSerializer.Call<Query[], MemoryInfo>(queryLine, bytes => myClient.Invoke<byte[]>(myEvaluateObjectSet, bytes));
    }

    public static MemoryInfoGroupedByType EvaluateObjectSetGroupedByType(Query[] queryLine)
    {
      AssertWithSupport();
      return Instance.EvaluateObjectSetGroupedByTypeInternal(queryLine);
    }

    private MemoryInfoGroupedByType EvaluateObjectSetGroupedByTypeInternal(Query[] queryLine)
    {
      AssertIsInsideTest();
      return ClientSerializer.Call<Query[], MemoryInfoGroupedByType>(queryLine, bytes => myClient.Invoke<byte[]>(myEvaluateObjectSetGroupedByType, bytes));
    }

    public static TrafficInfo EvaluateTraffic(Query[] queryLine)
    {
      AssertWithSupport();
      return Instance.EvaluateTrafficInternal(queryLine);
    }

    private TrafficInfo EvaluateTrafficInternal(Query[] queryLine)
    {
      AssertWithSupport();
      AssertIsInsideTest();

      return ClientSerializer.Call<Query[], TrafficInfo>(queryLine, bytes => myClient.Invoke<byte[]>(myEvaluateTraffic, bytes));
    }

    public static TrafficInfoGroupedByType EvaluateTrafficGroupedByType(Query[] queryLine)
    {
      AssertWithSupport();
      return Instance.EvaluateTrafficGroupedByTypeInternal(queryLine);
    }

    private TrafficInfoGroupedByType EvaluateTrafficGroupedByTypeInternal(Query[] queryLine)
    {
      AssertWithSupport();
      AssertIsInsideTest();

      return ClientSerializer.Call<Query[], TrafficInfoGroupedByType>(queryLine, bytes => myClient.Invoke<byte[]>(myEvaluateTrafficGroupedByType, bytes));
    }

    /// <summary>
    /// Throws the prepared NotUnderDmuException only when no client was returned. When
    /// initialization threw, this field is null and the call does nothing.
    /// </summary>
    public static void AssertWithSupport()
    {
      if (CurrentInstance.NotUnderDmuException != null)
        throw CurrentInstance.NotUnderDmuException;
    }

    /// <summary>
    /// Passes while no test has started. After that, a call from any thread other than the one
    /// recorded by the last TestStart throws; for example, a test started on thread 5 and ended on
    /// thread 9 fails in TestEnd.
    /// </summary>
    private static void AssertSingleThread()
    {
      if (ManagedThreadId != -1 && ManagedThreadId != Thread.CurrentThread.ManagedThreadId)
        throw new DotMemoryUnitException(Resources.ParallelRunning_Error);
    }

    private static bool IsInsideTest => myIsInsideTest > 0;

    /// <summary>
    /// Raised by memory calls made while the counter is zero, for example a snapshot requested
    /// before TestStart or after TestEnd.
    /// </summary>
    private static void AssertIsInsideTest()
    {
      if (!IsInsideTest)
      {
        var attributeName = typeof(EnableDotMemoryUnitSupportAttribute).Name;
        var message = string.Format(
          Resources.NotInsideTest_Error_Template,
          attributeName,
          DotMemoryUnitConstants.CreateHelpLink("Working_with_Unsupported_Unit_Testing_Frameworks.html"));

        throw new DotMemoryUnitException(message);
      }
    }
  }
}
