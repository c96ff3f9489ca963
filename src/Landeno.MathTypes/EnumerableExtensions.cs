/*
 * Static extension methods for sequences: searching, rotating, counting, pairwise and triple-wise
 * walks, comparing and collapsing values. Most methods read their input through one enumerator and
 * return as soon as the answer is known, so long sequences are not read in full. The "InLoop"
 * helpers treat the sequence as a ring and close it by pairing the last element with the first,
 * while the plain "2" helpers pair the last element with default(T). Nothing is stored between
 * calls: each method depends only on its arguments and on the delegates it is given.
 */
namespace Landeno.MathTypes
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    public static class EnumerableExtensions
    {
        /// <summary>
        /// Returns the zero-based position of the first element the predicate accepts, or -1 if
        /// none does; it stops reading at the first match.
        /// </summary>
        public static int IndexOf<TValue>(this IEnumerable<TValue> list, Func<TValue, bool> func)
        {
            var index = 0;
            foreach (TValue value in list)
            {
                if (func(value))
                {
                    return index;
                }

                index++;
            }

            return -1;
        }

        public static int IndexOf<TValue>(this IEnumerable<TValue> list, TValue value)
        {
            // The static object Equals treats two nulls as equal, so searching for null finds the
            // first null entry.
            return list.IndexOf(entry => Equals(entry, value));
        }

        /// <summary>
        /// Moves the first count elements to the end, so [a,b,c,d] rotated by 1 gives [b,c,d,a];
        /// the result is lazy and reads the source twice, once for Skip and once for Take.
        /// </summary>
        public static IEnumerable<TValue> Rotate<TValue>(this IEnumerable<TValue> list, int count)
        {
            if (count != 0)
            {
                return list.Skip(count).Concat(list.Take(count));
            }

            return list;
        }

        public static IEnumerable<TValue> RotateUntil<TValue>(this IEnumerable<TValue> list, Func<TValue, bool> func)
        {
            // Finds the first matching element and rotates it to the front; with no match the
            // sequence comes back unchanged. The source is read once here and again when the
            // result is enumerated.
            var index = list.IndexOf(func);
            if (index != -1)
            {
                return list.Rotate(index);
            }

            return list;
        }

        /// <summary>
        /// Advances both enumerators in lockstep, so it never counts either sequence in full; with
        /// 3 and 4 elements it finds the fourth element in other after the loop and returns false.
        /// </summary>
        public static bool HasSameCount(this IEnumerable list, IEnumerable other)
        {
            var thisEnum = list.GetEnumerator();
            var otherEnum = other.GetEnumerator();
            // The non-generic enumerators may or may not be disposable; the as-cast yields null
            // when they are not, and using accepts null.
            using var thisDisposable = thisEnum as IDisposable;
            using var otherDisposable = otherEnum as IDisposable;
            while (thisEnum.MoveNext())
            {
                if (!otherEnum.MoveNext())
                {
                    return false;
                }
            }

            // Reaching here means list ran out first, so the counts match only if other is
            // exhausted too.
            return !otherEnum.MoveNext();
        }

        /// <summary>
        /// Stops as soon as minCount elements are seen. An empty sequence returns false for any
        /// minCount, and a non-empty one returns true on its first element when minCount is 1 or
        /// less.
        /// </summary>
        public static bool HasMinCount(this IEnumerable list, int minCount)
        {
            var count = 0;
            foreach (var _ in list)
            {
                count++;
                if (count >= minCount)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts only elements the predicate accepts and returns true as soon as minCount of them
        /// are seen.
        /// </summary>
        public static bool HasMinCount<T>(this IEnumerable<T> list, int minCount, Func<T, bool> predicate)
        {
            var count = 0;
            foreach (var t in list)
            {
                if (predicate(t))
                {
                    count++;
                    if (count >= minCount)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false as soon as the count passes maxCount, without reading the rest; an empty
        /// sequence returns true.
        /// </summary>
        public static bool HasMaxCount(this IEnumerable list, int maxCount)
        {
            var count = 0;
            foreach (var _ in list)
            {
                count++;
                if (count > maxCount)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Like HasMaxCount but counts only the elements the predicate accepts.
        /// </summary>
        public static bool HasMaxCount<T>(this IEnumerable<T> list, int maxCount, Func<T, bool> predicate)
        {
            var count  = 0;
            foreach(var t in list)
            {
                if (predicate(t))
                {
                    count++;
                    if (count > maxCount)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Stops early once the count exceeds requiredCount. With requiredCount 2 and three
        /// elements, the count reaches 2, then 3 makes it return false; with exactly two elements
        /// it finishes the loop and returns true.
        /// </summary>
        public static bool HasCount(this IEnumerable list, int requiredCount)
        {
            var count    = 0;
            var hasCount = false;
            foreach (var _ in list)
            {
                count++;
                if (count == requiredCount)
                {
                    hasCount = true;
                }

                if (count > requiredCount)
                {
                    return false;
                }
            }

            // Covers requiredCount 0 with an empty sequence, where the loop body never runs.
            if (count == requiredCount)
            {
                hasCount = true;
            }

            return hasCount;
        }

        /// <summary>
        /// Same rule as HasCount but only elements the predicate accepts are counted; rejected
        /// elements never cause an early return.
        /// </summary>
        public static bool HasCount<T>(this IEnumerable<T> list, int requiredCount, Func<T, bool> predicate)
        {
            var count    = 0;
            var hasCount = false;
            foreach (var t in list)
            {
                if (predicate(t))
                {
                    count++;
                    if (count == requiredCount)
                    {
                        hasCount = true;
                    }

                    if (count > requiredCount)
                    {
                        return false;
                    }
                }
            }

            if (count == requiredCount)
            {
                hasCount = true;
            }

            return hasCount;
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> list)
        {
            // The null test comes first so Any is not called on a null sequence.
            return list == null || !list.Any();
        }

        /// <summary>
        /// Returns the element with the largest key, not the key itself.
        /// </summary>
        public static T MaxElement<T, U>(this IEnumerable<T> enumerable, Func<T, U> selector) where U : IComparable<U>
        {
            return enumerable.ExtremeElement(selector, (cur, max) => cur.CompareTo(max) > 0);
        }

        public static T MinElement<T, U>(this IEnumerable<T> enumerable, Func<T, U> selector) where U : IComparable<U>
        {
            return enumerable.ExtremeElement(selector, (cur, min) => cur.CompareTo(min) < 0);
        }

        /// <summary>
        /// Computes each key once and keeps the current best. The comparison is strict, so among
        /// equal keys the earliest element wins; for keys [2,5,5] the element with the first 5 is
        /// returned. An empty sequence returns default(T).
        /// </summary>
        private static T ExtremeElement<T, U>(this IEnumerable<T> enumerable, Func<T, U> selector, Func<U, U, bool> compareFunc) where U : IComparable<U>
        {
            using (var enumerator = enumerable.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    var extremeValue = enumerator.Current;
                    var extremeKey = selector(extremeValue);
                    while (enumerator.MoveNext())
                    {
                        var next = enumerator.Current;
                        var nextKey = selector(next);
                        if (compareFunc(nextKey, extremeKey))
                        {
                            extremeValue = next;
                            extremeKey = nextKey;
                        }
                    }

                    return extremeValue;
                }

                return default(T);
            }
        }

        /// <summary>
        /// Calls func once per element with each element and its successor, then closes the ring
        /// with (last, first); [a,b,c] gives (a,b),(b,c),(c,a). A single element gives (a,a), and
        /// an empty sequence gives no calls.
        /// </summary>
        public static void ForEachInLoop2<T>(this IEnumerable<T> enumerable, Action<T, T> func)
        {
            using (var enumerator = enumerable.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    var first = enumerator.Current;
                    var cur   = first;
                    while (enumerator.MoveNext())
                    {
                        var next = enumerator.Current;
                        func(cur, next);
                        cur = next;
                    }

                    func(cur, first);
                }
            }
        }

        public static void ForEachInLoop2<T>(this IEnumerable<T> enumerable, Action<T, T, int> func)
        {
            var index = 0;
            // The closure's index counts calls, so the third argument runs 0 to n-1 in call order.
            enumerable.ForEachInLoop2((arg1, arg2) => func(arg1, arg2, index++));
        }

        /// <summary>
        /// Finds the first pair of consecutive elements, wrapping around to the first element, for which a predicate is true.
        /// </summary>
        /// <param name="enumerable">enumerable to test</param>
        /// <param name="pred">predicate that gets two consecutive elements in the collection</param>
        /// <typeparam name="T">type of elements within enumerable</typeparam>
        /// <returns>null if not found or a pair of consecutive elements that satisfy the predicate if at least one pair found</returns>
        public static Tuple<T, T> FirstOrDefaultInLoop2<T>(this IEnumerable<T> enumerable, Func<T, T, bool> pred)
        {
            using (var enumerator = enumerable.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    var first = enumerator.Current;
                    var cur = first;
                    while (enumerator.MoveNext())
                    {
                        var next = enumerator.Current;
                        if (pred(cur, next))
                        {
                            return Tuple.Create(cur, next);
                        }

                        cur = next;
                    }

                    // Tests the closing pair (last, first); with a single element this is
                    // pred(first, first).
                    if (pred(cur, first))
                    {
                        return Tuple.Create(cur, first);
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Yields the first element of each ring pair the predicate accepts, in order. Being an
        /// iterator, it opens the source only when the result is enumerated.
        /// </summary>
        public static IEnumerable<T> WhereInLoop2<T>(this IEnumerable<T> enumerable, Func<T, T, bool> pred)
        {
            using (var enumerator = enumerable.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    var first = enumerator.Current;
                    var cur = first;
                    while (enumerator.MoveNext())
                    {
                        var next = enumerator.Current;
                        if (pred(cur, next))
                        {
                            yield return cur;
                        }

                        cur = next;
                    }

                    if (pred(cur, first))
                    {
                        yield return cur;
                    }
                }
            }
        }

        /// <summary>
        /// Like ForEachInLoop2 but without wrapping: the final call pairs the last element with
        /// default(T), so [a,b,c] gives (a,b),(b,c),(c,default).
        /// </summary>
        public static void ForEach2<T>(this IEnumerable<T> enumerable, Action<T, T> func)
        {
            using (var enumerator = enumerable.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    var cur = enumerator.Current;
                    while (enumerator.MoveNext())
                    {
                        var next = enumerator.Current;
                        func(cur, next);
                        cur = next;
                    }

                    func(cur, default(T));
                }
            }

        }

        public static void ForEach2<T>(this IEnumerable<T> enumerable, Action<T, T, int> func)
        {
            var index = 0;
            // Passes a running call index, 0 to n-1, as the third argument.
            enumerable.ForEach2((arg1, arg2) => func(arg1, arg2, index++));
        }

        /// <summary>
        /// Non-wrapping search: the last pair tested is (last, default(T)), and null is returned if
        /// no pair matches or the sequence is empty.
        /// </summary>
        public static Tuple<T, T> FirstOrDefault2<T>(this IEnumerable<T> enumerable, Func<T, T, bool> pred)
        {
            using (var enumerator = enumerable.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    var cur = enumerator.Current;
                    while (enumerator.MoveNext())
                    {
                        var next = enumerator.Current;
                        if (pred(cur, next))
                        {
                            return Tuple.Create(cur, next);
                        }

                        cur = next;
                    }

                    if (pred(cur, default(T)))
                    {
                        return Tuple.Create(cur, default(T));
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the element just before the first element from the second onward that the
        /// predicate accepts. The first element is never tested, so with [a,b,c] and a match on a
        /// the result is default(T), as it is when nothing matches.
        /// </summary>
        public static T Previous<T>(this IEnumerable<T> enumerable, Func<T, bool> pred)
        {
            using (var enumerator = enumerable.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    var prev = enumerator.Current;
                    while (enumerator.MoveNext())
                    {
                        var next = enumerator.Current;
                        if (pred(next))
                        {
                            return prev;
                        }

                        prev = next;
                    }
                }

                return default(T);
            }
        }

        public static T Previous<T>(this IEnumerable<T> enumerable, T element, IEqualityComparer<T> comparer)
        {
            // A null comparer falls back to the default equality of T.
            if (comparer == null)
            {
                comparer = EqualityComparer<T>.Default;
            }

            return enumerable.Previous(cur => comparer.Equals(element, cur));
        }

        /// <summary>
        /// Walks the ring in triples (previous, current, next). For [a,b,c] the calls are
        /// (a,b,c),(b,c,a),(c,a,b); for [a,b] they are (a,b,a),(b,a,b). Fewer than two elements
        /// gives no calls.
        /// </summary>
        public static void ForEachInLoop3<T>(this IEnumerable<T> enumerable, Action<T, T, T> func)
        {
            using var enumerator = enumerable.GetEnumerator();
            if (enumerator.MoveNext())
            {
                var first = enumerator.Current;
                var prev = first;
                if (enumerator.MoveNext())
                {
                    var second = enumerator.Current;
                    var cur = second;
                    while (enumerator.MoveNext())
                    {
                        var next = enumerator.Current;
                        func(prev, cur, next);
                        prev = cur;
                        cur = next;
                    }

                    // These two calls close the ring, needing the saved first and second elements
                    // because the enumerator cannot go back.
                    func(prev, cur, first);
                    func(cur, first, second);
                }
            }
        }

        public static void ForEachInLoop3<T>(this IEnumerable<T> enumerable, Action<T, T, T, int> func)
        {
            var index = 0;
            // The fourth argument is a running call index starting at 0.
            enumerable.ForEachInLoop3((arg1, arg2, arg3) => func(arg1, arg2, arg3, index++));
        }

        /// <summary>
        /// Tests the same triples in the same order as ForEachInLoop3 and returns the first
        /// accepted one, or null when none matches or there are fewer than two elements.
        /// </summary>
        public static Tuple<T, T, T> FirstOrDefaultInLoop3<T>(this IEnumerable<T> enumerable, Func<T, T, T, bool> pred)
        {
            using var enumerator = enumerable.GetEnumerator();
            if (enumerator.MoveNext())
            {
                var first = enumerator.Current;
                var prev = first;
                if (enumerator.MoveNext())
                {
                    var second = enumerator.Current;
                    var cur = second;
                    while (enumerator.MoveNext())
                    {
                        var next = enumerator.Current;
                        if (pred(prev, cur, next))
                        {
                            return Tuple.Create(prev, cur, next);
                        }

                        prev = cur;
                        cur = next;
                    }

                    if (pred(prev, cur, first))
                    {
                        return Tuple.Create(prev, cur, first);
                    }

                    if (pred(cur, first, second))
                    {
                        return Tuple.Create(cur, first, second);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Indicates whether two <see cref="IEnumerable{T}"/> are equal by comparing the elements by using <see cref="IEqualityComparer{T}"/>.
        /// </summary>
        /// <param name="first">An <see cref="IEnumerable{T}"/> to compare to second.</param>
        /// <param name="second">An <see cref="IEnumerable{T}"/> to compare to the first sequence.</param>
        /// <typeparam name="TSource">Indicates the element of input sequence.</typeparam>
        /// <returns>true if the two source sequences are of equal length and their corresponding elements are equal acording to <see cref="IEqualityComparer{T}"/>; otherwise, false.</returns>
        public static bool HasSameElements<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second)
        {
            return HasSameElements(first, second, o => o);
        }

        /// <summary>Indicates whether two <see cref="IEnumerable{T}"/> are equal by comparing their keys by using <see cref="IEqualityComparer{T}"/>.</summary>
        /// <param name="first">An <see cref="IEnumerable{T}"/> to compare to second.</param>
        /// <param name="second">An <see cref="IEnumerable{T}"/> to compare to the first sequence.</param>
        /// <typeparam name="TSource">Indicates the element of input sequence.</typeparam>
        /// <typeparam name="TKey">Indicates the key element of input sequence to apply key comparer to.</typeparam>
        /// <returns>true if the two source sequences are of equal length and their corresponding elements are equal acording to <see cref="IEqualityComparer{T}"/>; otherwise, false.</returns>
        public static bool HasSameElements<TSource, TKey>(this IEnumerable<TSource> first, IEnumerable<TSource> second, Func<TSource, TKey> keySelector)
        {
            // Sorts both sequences by key and compares them element by element with the default
            // equality of TSource, so [3,1,2] and [2,3,1] match. OrderBy is stable, so elements
            // with equal keys keep their order: keyed on the number, [(1,x),(1,y)] and
            // [(1,y),(1,x)] do not match.
            var firstSorted  = first.OrderBy(keySelector);
            var secondSorted = second.OrderBy(keySelector);

            return firstSorted.SequenceEqual(secondSorted);
        }

        /// <summary>
        /// Indicates if two <see cref="IEnumerable{T1}"/> and <see cref="IEnumerable{T2}"/> have same size and their elements are equal, relative to a predicate.
        /// </summary>
        /// <param name="first">enumerable of type <see cref="T1"/></param>
        /// <param name="second">enumerable of type <see cref="T2"/></param>
        /// <param name="compFunc">compare function between element of type <see cref="T1"/> and <see cref="T2"/></param>
        /// <typeparam name="T1">enumerable generic of type T1</typeparam>
        /// <typeparam name="T2">enumerable generic of type T2</typeparam>
        /// <returns>true if all elements of <see cref="first"/> and <see cref="second"/> are equal, according to the predicate; false if they differ or have different number of elements</returns>
        public static bool SequenceEqual<T1, T2>(this IEnumerable<T1> first, IEnumerable<T2> second, Func<T1, T2, bool> compFunc)
        {
            using (var f = first.GetEnumerator())
            {
                using (var s = second.GetEnumerator())
                {
                    bool hasFirst, hasSecond;
                    // The non-short-circuit & calls both MoveNext on every pass, so hasSecond is
                    // always set even when first has ended; with && it would go unassigned.
                    while ((hasFirst = f.MoveNext()) & (hasSecond = s.MoveNext()))
                    {
                        if (!compFunc(f.Current, s.Current)) return false;
                    }

                    // After the loop at least one sequence has ended; if the other still had an
                    // element, the lengths differ.
                    if (hasFirst | hasSecond) return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Places the separator only between items, never before the first or after the last:
        /// [a,b,c] gives a,sep,b,sep,c, and an empty input gives nothing.
        /// </summary>
        public static IEnumerable<T> Intersperse<T>(this IEnumerable<T> items, T separator)
        {
            var first = true;
            foreach (var item in items)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    yield return separator;
                }

                yield return item;
            }
        }

        public static void ForEach<T>(this IEnumerable<T> coll, Action<T> action)
        {
            foreach (var item in coll)
            {
                action(item);
            }
        }

        /// <summary>
        /// Inserts before the first entry whose key compares greater, so in a list already sorted
        /// by key, equal keys keep insertion order. Adding key 3 to keys [1,3,3,5] puts it at index
        /// 3, before 5; when no key is greater it is appended.
        /// </summary>
        public static void AddSorted<TKey, TValue>(this IList<KeyValuePair<TKey, TValue>> list, TKey key, TValue value, Comparison<TKey> comparison)
        {
            if (list.Count > 0)
            {
                for (var i = 0; i < list.Count; i++)
                {
                    if (comparison(key, list[i].Key) < 0)
                    {
                        list.Insert(i, new KeyValuePair<TKey, TValue>(key, value));
                        return;
                    }
                }
            }

            list.Add(new KeyValuePair<TKey, TValue>(key, value));
        }

        public static IEnumerable<TValue> Values<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> list)
        {
            // Lazy projection; the source is read only when the result is enumerated.
            return list.Select(pair => pair.Value);
        }

        public static bool ContainsNoNull<TSource>(this IEnumerable<TSource> first)
        {
            // An empty sequence returns true.
            return first.All(item => item != null);
        }

        public static SortedDictionary<TKey, TElement> ToSortedDictionary<TSource, TKey, TElement>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector)
        {
            var dic = new SortedDictionary<TKey, TElement>();
            foreach(var elem in source)
            {
                // SortedDictionary.Add throws on a duplicate key, so the source must yield
                // distinct keys.
                dic.Add(keySelector(elem), elementSelector(elem));
            }

            return dic;
        }

        /// <summary>
        /// Returns the first value when every later value passes MathFunctions.ApproxEquals against
        /// it with tolerance 1e-07, and double.MinValue otherwise or when the sequence is empty.
        /// </summary>
        public static double MakeCommonDouble(this IEnumerable<double> val)
        {
            var common = double.MinValue;
            using (var enumerator = val.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    common = enumerator.Current;
                    while (enumerator.MoveNext())
                    {
                        var cur = enumerator.Current;
                        // Each value is compared with the first one, which is never updated, so
                        // the tolerance applies to the distance from the first value.
                        if (!MathFunctions.ApproxEquals(common, cur, 1e-07))
                        {
                            return double.MinValue;
                        }
                    }
                }
            }

            return common;
        }

        /// <summary>
        /// Returns the shared value when all elements are equal. It returns the sentinel
        /// int.MinValue + 12388 when any element differs or the sequence is empty, so callers
        /// cannot tell an empty input from mixed values.
        /// </summary>
        public static int MakeCommonInt(this IEnumerable<int> val)
        {
            var common = int.MinValue + 12388;
            using (var enumerator = val.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    common = enumerator.Current;
                    while (enumerator.MoveNext())
                    {
                        var cur = enumerator.Current;
                        if (common != cur)
                        {
                            return int.MinValue + 12388;
                        }
                    }
                }
            }

            return common;
        }

        /// <summary>
        /// The token is checked after each item is read from the source and before it is handed on,
        /// so cancellation surfaces as OperationCanceledException on the consumer's next pull.
        /// </summary>
        public static IEnumerable<T> WithCancellation<T>(this IEnumerable<T> en, CancellationToken token)
        {
            foreach (var item in en)
            {
                token.ThrowIfCancellationRequested();
                yield return item;
            }
        }
    }
}
