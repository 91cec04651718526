/*
 * Adds extension methods that run an action on each item and join items into one delimited string.
 */
using System;
using System.Collections.Generic;

namespace TrimPackageWebSite
{
public static class EnumerableExtensions
{
    public static IEnumerable<T> ForEach<T>(this IEnumerable<T> list, Action<T> action)
    {
        foreach (T item in list) action(item);
        return list;
    }

    public static string ToString<T>(this IEnumerable<T> list, string Delimiter, string Prefix="", string Suffix="") 
    {
        // Starts as null so no delimiter comes before the first item, and an empty sequence
        // returns null.
        string ret = null;
        foreach (T item in list) 
        {
            if (ret != null) ret += Delimiter;

                ret += Prefix+item.ToString()+Suffix;
        }
        return ret;
    }
}
}
