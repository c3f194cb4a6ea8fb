/*
 * Gives string checks that wrap string.IsNullOrEmpty and a foreach that stops on cancellation. The
 * indexed overload reuses the plain one, counting positions in a captured variable.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace libmpv.Extensions
{
    public static class StringExtensions
    {
        public const string Empty = "";

        public static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool Any(string value)
        {
            return !string.IsNullOrEmpty(value);
        }
    }

    public static class AsyncEnumerableExtensions
    {
        public static void ForEachEnumerable<T>(IEnumerable<T> source, Action<T> action, CancellationToken token)
        {
            foreach (T item in source)
            {
                // Checked before each item, so an already-cancelled token runs no action at all,
                // and cancelling just returns without throwing.
                if (token.IsCancellationRequested)
                    return;
                action(item);
            }
        }

        public static void ForEachEnumerable<T>(IEnumerable<T> source, Action<T, int> action, int start, CancellationToken token)
        {
            int index = start;
            // index is captured and raised after each call, so start 1 over three items passes 1,
            // 2 and 3.
            ForEachEnumerable(source, item => action(item, index++), token);
        }
    }
}
