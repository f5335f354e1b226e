/*
 * Passes the location of a proxy factory type from a launcher to the test framework through
 * process-level environment variables. Each factory id names one variable, and its value has the
 * form "assemblyLocation;typeName". The Set methods write that value. CreateDotMemoryUnitClient
 * reads it back, loads the assembly and calls the type's static Create method.
 * RemoveDotMemoryUnitFrameworkProxyType clears both ids. When the variable is unset, nothing is
 * created and the caller gets null rather than an error.
 */
using System;

namespace JetBrains.dotMemoryUnit.Client
{
    public static class Contract
    {
        /// <summary>
        /// The means that determines from where to load dotUnitProxy.
        /// </summary>
        public const string NetFrameworkProxyFactoryId = "10F31377-DF85-49E3-BF46-3036735A8C2D";
        public const string StandardProxyFactoryId = "A9B09C71-A70D-4F50-A980-257B7BB4E79C";

        /// <summary>
        /// Name of the creator method.
        /// </summary>
        private const string FactoryMethodName = "Create";

        /// <summary>
        /// The stored value is joined and split on this character, so a path or type name that
        /// contains ';' splits into more than two parts and is rejected when read.
        /// </summary>
        private const char Separator = ';'; 
        
        public static void SetDotMemoryUnitFrameworkProxyType(Type type, string factoryId)
        {
            SetDotMemoryUnitFrameworkProxyType(type.FullName, type.Assembly.Location, factoryId);
        }

        public static void SetDotMemoryUnitFrameworkProxyType(string typeName, string assemblyLocation, string factoryId)
        {
            string profilerProxyType = String.Join(Separator.ToString(),
                new[]
                {
                    assemblyLocation,
                    typeName,
                });
            // With the Process target, the value lives only in this process's environment and is
            // not written to user or machine settings.
            Environment.SetEnvironmentVariable(factoryId, profilerProxyType, EnvironmentVariableTarget.Process);
        }
        
        public static void RemoveDotMemoryUnitFrameworkProxyType()
        {
            Environment.SetEnvironmentVariable(NetFrameworkProxyFactoryId, null, EnvironmentVariableTarget.Process);
            Environment.SetEnvironmentVariable(StandardProxyFactoryId, null, EnvironmentVariableTarget.Process);
        }
        
        /// <summary>
        /// Creates dotUnitProxy.
        /// </summary>
        private static object CreateDotMemoryUnitClient(string proxyFactoryId)
        {
            string inProcessServerSpecifier = Environment.GetEnvironmentVariable(proxyFactoryId, EnvironmentVariableTarget.Process);
            if (string.IsNullOrEmpty(inProcessServerSpecifier))
                return null;
            
            string[] assemblyAndType = inProcessServerSpecifier.Split(Separator);
            // Exactly two parts are required; "a;b" gives location "a" and type name "b".
            if (assemblyAndType.Length != 2)
                throw new ApplicationException(Properties.Resources.InProcessServer_InvalidFormat);

            string assemblyLocation = assemblyAndType[0];
            string typeName = assemblyAndType[1];

            // Because throwOnError is true and ignoreCase is false, a misspelled or differently
            // cased type name throws instead of returning null.
            Type proxyType = System.Reflection.Assembly
                .LoadFrom(assemblyLocation)
                .GetType(typeName, true, false);

            // invoke Pofiler's factory method
            var proxyFactoryMethod = proxyType.GetMethod(FactoryMethodName,
                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

            if (proxyFactoryMethod == null)
            {
                throw new ApplicationException(Properties.Resources.InProcessServer_InvalidFactoryMethod);
            }

            // The method is invoked with no target and no arguments, so Create must be static and
            // take no parameters.
            return proxyFactoryMethod.Invoke(null, null);
        }

        private static bool IsRunUnderDotMemory(string proxyFactoryId)
        {
            return !String.IsNullOrEmpty(Environment.GetEnvironmentVariable(proxyFactoryId, EnvironmentVariableTarget.Process));
        }

        public static object CreateDotMemoryUnitClient()
        {
            var result = CreateDotMemoryUnitClient(StandardProxyFactoryId);
            // A client is created only from the standard id. If that id is absent but the
            // NetFramework id is set, the mismatch is reported as an exception instead of
            // returning null.
            if (result == null && IsRunUnderDotMemory(NetFrameworkProxyFactoryId))
                throw new ApplicationException("Inconsistent api. Framework is newer than the launcher.");
            return result;
        }
    }
}
