using System;
using System.Linq.Expressions;

namespace JetBrains.dotMemoryUnit.Util
{
    /// <summary>
    /// Lowercase on purpose so that a call reads nameof&lt;T&gt;.Property(x =&gt; x.P); it only
    /// accepts a direct member access.
    /// </summary>
    public static class nameof<T>
    {
        /// <summary>
        /// Obtain the property name as string
        /// </summary>
        /// <typeparam name="TV"> Type of property </typeparam>
        /// <param name="property"> Property as lambda expression </param>
        /// <returns> Name of the property as it is written in the code </returns>
        public static string Property<TV>(Expression<Func<T, TV>> property)
        {
            // A value-type property converted to object arrives as a Convert node, not a
            // MemberExpression, and is rejected.
            var memberExpression = property.Body as MemberExpression;
            if (memberExpression == null)
                throw new ArgumentException("'expression' should be a member expression");

            return memberExpression.Member.Name;
        }
    }
}
