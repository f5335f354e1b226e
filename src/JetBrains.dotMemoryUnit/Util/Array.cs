/*
 * Small helpers that return a new array with an element or elements added at the end or the start.
 * The input arrays are not modified.
 */
using System;

namespace JetBrains.dotMemoryUnit.Util
{
    static class Array
    {
        public static T[] Concat<T>(T[] head, T tail)
        {
            // A null head counts as empty, so Concat(null, x) gives a one-element array holding x.
            int length = head == null ? 0 : head.Length;
            T[] result = new T[length + 1];

            if (head != null)
                System.Array.Copy(head, result, length);

            result[length] = tail;

            return result;
        }

        public static T[] Concat<T>(T head, T[] tail)
        {
            if (tail == null)
                throw new ArgumentNullException("tail");

            T[] result = new T[tail.Length + 1];

            result[0] = head;
            System.Array.Copy(tail, 0, result, 1, tail.Length);

            return result;
        }

        public static T[] Concat<T>(T[] head, params T[] tail)
        {
            if (tail == null)
                throw new ArgumentNullException("tail");

            // Unlike the single-element overloads, this one rejects an empty tail as well as a
            // null one.
            if (tail.Length == 0)
                throw new ArgumentException("tail");

            int length = head == null ? 0 : head.Length;
            T[] result = new T[length + tail.Length];

            if (head != null)
                System.Array.Copy(head, result, length);

            System.Array.Copy(tail, 0, result, length, tail.Length);

            return result;
        }
    }
}
