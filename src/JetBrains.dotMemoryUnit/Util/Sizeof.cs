/*
 * Gets the size of any type T by emitting, once, a generic method whose body is the IL sizeof
 * instruction. Each T's result is cached in a nested generic static class.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace JetBrains.dotMemoryUnit.Util
{
    static class Sizeof
    {
        private static readonly MethodInfo ourGenericMethod;

        static Sizeof()
        {
            AssemblyName assemblyName = new AssemblyName("SizeOfAssembly");
            TypeBuilder typeBuilder = AssemblyBuilder
                .DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run)
                .DefineDynamicModule(assemblyName.Name)
                .DefineType("SizeOfClass", TypeAttributes.Public, typeof(object));

            // Family (4) ORed with FamANDAssem (2) gives 6, which is the Public access value. That
            // lets the plain GetMethod call below find the method.
            MethodBuilder methodBuilder = typeBuilder.DefineMethod("GetSizeOf",
                MethodAttributes.Family | MethodAttributes.FamANDAssem | MethodAttributes.Static, typeof(int), null);

            GenericTypeParameterBuilder genericTypeParameterBuilder = methodBuilder.DefineGenericParameters("T")[0];

            ILGenerator ilGenerator = methodBuilder.GetILGenerator();
            ilGenerator.Emit(OpCodes.Sizeof, genericTypeParameterBuilder);
            ilGenerator.Emit(OpCodes.Ret);

            ourGenericMethod = typeBuilder.CreateTypeInfo().GetMethod(methodBuilder.Name);
        }

        private static int CalculateSizeOf<T>()
        {
            MethodInfo method = ourGenericMethod.MakeGenericMethod(typeof(T));
            return (int)method.Invoke(null, null);
        }

        private static class SizeStaticCache<T>
        {
            /// <summary>
            /// Initialized the first time a given T is used, so the reflection call runs once per
            /// type.
            /// </summary>
            public static readonly int Size = CalculateSizeOf<T>();
        }

        public static int Type<T>()
        {
            return SizeStaticCache<T>.Size;
        }
    }
}
