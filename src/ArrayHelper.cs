/*
 * Grows or shrinks an array by one element, replacing the caller's array through ref with a new
 * copy each time.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ArrayHelper
{
    public static T AddArrayElement<T>(ref T[] array) where T : new()
    {
        return AddArrayElement(ref array, new T());
    }

    public static T AddArrayElement<T>(ref T[] array, T elToAdd)
    {
        // A null array becomes a one-element array holding the new element.
        if (array == null)
        {
            array = new T[1];
            array[0] = elToAdd;
            return elToAdd;
        }
        else
        {
            var newArray = new T[array.Length + 1];
            array.CopyTo(newArray, 0);
            newArray[array.Length] = elToAdd;
            array = newArray;
        }
        return elToAdd;
    }

    public static void DeleteArrayElement<T>(ref T[] array, int index)
    {
        // An out-of-range index only logs a warning and leaves the array unchanged.
        if (index >= array.Length || index < 0)
        {
            Debug.LogWarning("invalid index in DeleteArrayElement: " + index);
            return;
        }

        var newArray = new T[array.Length - 1];
        int i = 0;

        for (; i < index; i++)
            newArray[i] = array[i];

        // Elements after index shift down by one: deleting index 1 from [a, b, c] gives [a, c].
        for (i = index + 1; i < array.Length; i++)
            newArray[i - 1] = array[i];

        array = newArray;
    }
}
