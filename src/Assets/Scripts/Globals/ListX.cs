/*
 * Converts a non-generic IList into a List<object> or a UnityScript Array; a null input gives
 * null.
 */
using System.Collections;
using System.Collections.Generic;

public static class ListX
{
    public static List<object> ToList(IList list)
    {
        return list == null ? null : new List<object>(System.Linq.Enumerable.Cast<object>(list));
    }

    public static UnityScript.Lang.Array ToArray(IList list)
    {
        return list == null ? null : new UnityScript.Lang.Array(list);
    }
}
