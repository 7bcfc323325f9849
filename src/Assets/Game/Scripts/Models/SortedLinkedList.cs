/*
 * Keeps items in ascending CompareTo order inside a linked list by inserting each new item at its
 * sorted place, so the head node is always the smallest and Dequeue pops it. The remaining
 * collection members pass straight through to the inner list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SortedLinkedList<T> : ICollection<T> where T : IComparable
{
    private readonly LinkedList<T> sortedList;

    public SortedLinkedList()
    {
        sortedList = new LinkedList<T>();
    }

    public int Count { get { return sortedList.Count; } }

    public bool IsReadOnly { get { return false; } }

    public void Add(T item)
    {
        // Walks past every item not greater than the new one, so equal items keep their insertion
        // order. For example, adding 3 to 1,3,5 stops at 5 and inserts before it. Each insert
        // costs time linear in the list length.
        var cur = sortedList.First;
        while (cur != null && cur.Value.CompareTo(item) <= 0)
            cur = cur.Next;
        if (cur == null) sortedList.AddLast(item);
        else sortedList.AddBefore(cur, item);
    }

    public void Clear()
    {
        sortedList.Clear();
    }

    public bool Contains(T item)
    {
        return sortedList.Contains(item);
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
        sortedList.CopyTo(array, arrayIndex);
    }

    public T Dequeue()
    {
        // On an empty list First is null, so reading Value throws.
        var item = sortedList.First.Value;
        sortedList.RemoveFirst();
        return item;
    }

    public IEnumerator<T> GetEnumerator()
    {
        return sortedList.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return sortedList.GetEnumerator();
    }

    public bool Remove(T item)
    {
        return sortedList.Remove(item);
    }

    public void Remove(Predicate<T> condition)
    {
        // Matches are copied out first because removing nodes while enumerating the linked list
        // would invalidate the enumerator. Each Remove deletes the first node equal to that item.
        List<T> removableItems = sortedList.Where(el => condition(el)).ToList<T>();
        foreach (T item in removableItems)
        {
            sortedList.Remove(item);
        }

    }

}
