/*
 * Extension helpers that wrap a sequence in an observable collection, add each item of a sequence
 * in order, and test a sequence for null or no items.
 */
using System.Collections.ObjectModel;

namespace SolmeTix;

public static class CollectionHelpers
{
    public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source) => new(source);

    public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
    {
        foreach (var item in items)
            collection.Add(item);
    }

    public static bool IsNullOrEmpty<T>(this IEnumerable<T> source) => source is null || !source.Any();
}
