using System;

/// <summary>
/// A fixed-capacity list over a preallocated buffer. It never grows, and Clear only resets count.
/// </summary>
[System.Serializable]
// ReSharper disable once InconsistentNaming
public class ManagedArray <T> where T : ManagedArrayElement<T>
{
    /// <summary>
    /// Don't set this Count and Capacity explicitly in typical usage.
    /// This behaves like a stack or a list - hence the term "Manage"
    /// When set READ-ONLY they have little effect on maintaining the array.
    /// </summary>
    public int capacity;
    /// <summary>
    /// Don't set this Count and Capacity explicitly in typical usage.
    /// This behaves like a stack or a list - hence the term "Manage"
    /// When set READ-ONLY they have little effect on maintaining the array.
    /// </summary>
    public int count;
    public T[] buffer;

    public ManagedArray(int _capacity)
    {
        capacity = _capacity;
        buffer = new T[capacity];
        count = 0;
    }

    /// <summary>
    /// Returns the new count, not the index of the added item. For example, the first Add returns
    /// 1.
    /// </summary>
    public int Add(T objectToAdd)
    {
        if (count < capacity)
        {
            buffer[count] = objectToAdd;
            count++;
        }
        else
        {
            throw new InsufficientMemoryException("The ManagedArray got out of capacity.");
        }
        return count;
    }

    public void Clear()
    {
        // Old references stay in the buffer, and indexers can still reach them past count.
        count = 0;
    }

    /// <summary>
    /// Checks only against the buffer length, not count, so stale slots can be read.
    /// </summary>
    public T this[int key]
    {
        get
        {
            return buffer[key];
        }
        set
        {
            buffer[key] = value;
        }
    }

    /// <summary>
    /// A shallow copy: the array is new, but the elements are shared.
    /// </summary>
    public ManagedArray<T> Clone()
    {
        return new ManagedArray<T>(capacity)
        {
            count = count,
            buffer = buffer.Clone() as T[]
        };
    }

    /// <summary>
    /// The range check uses the buffer length rather than count. Searched slots must be non-null,
    /// because ManagedArrayEquals is called on each element.
    /// </summary>
    public int IndexOf(T obj, int startIndex, int count)
    {
        if (startIndex < 0 || startIndex >= buffer.Length || 
            count <= 0 || startIndex + count > buffer.Length)
        {
            throw new IndexOutOfRangeException(String.Format("StartIndex:{0} , Count:{1} , Length:{2}", 
                startIndex, count, buffer.Length));
        }

        for (int i = startIndex, endIndex = startIndex + count; i < endIndex; i++)
        {
            if (buffer[i].ManagedArrayEquals(obj))
            {
                return i;
            }
        }

        return -1;
    }
}
