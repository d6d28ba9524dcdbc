using System;
using System.Collections.Generic;
using System.Linq;

namespace TELLALIX.Mobile.Core.Utility.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Gets the first item with the smallest key; default when there is none, unless <paramref name="throwIfEmpty"/>.
        /// </summary>
        public static T MinBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> selector, bool throwIfEmpty)
        {
            return SelectBy(source, selector, throwIfEmpty, -1);
        }

        /// <summary>
        /// Gets the first item with the largest key; default when there is none, unless <paramref name="throwIfEmpty"/>.
        /// </summary>
        public static T MaxBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> selector, bool throwIfEmpty)
        {
            return SelectBy(source, selector, throwIfEmpty, 1);
        }

        private static T SelectBy<T, TKey>(IEnumerable<T> source, Func<T, TKey> selector, bool throwIfEmpty, int sign)
        {
            source.ThrowIfNull("source");
            selector.ThrowIfNull("selector");

            var comparer = Comparer<TKey>.Default;
            var found = false;
            var result = default(T);
            var resultKey = default(TKey);
            foreach (var item in source)
            {
                var key = selector(item);
                if (!found || comparer.Compare(key, resultKey) * sign > 0)
                {
                    found = true;
                    result = item;
                    resultKey = key;
                }
            }

            if (!found && throwIfEmpty)
            {
                throw new InvalidOperationException("Sequence contains no elements");
            }

            return result;
        }
    }
}
