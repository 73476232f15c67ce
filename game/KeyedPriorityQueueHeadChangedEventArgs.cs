/*
 * Event data holding the element that was first in a keyed priority queue before a change and the
 * element first after it; both are fixed in the constructor and read-only.
 */
using System;

/// <summary>
///     代表优先队列中第一个元素被改变的数据类。
/// </summary>
public sealed class KeyedPriorityQueueHeadChangedEventArgs<T> : EventArgs where T : class
{
    private readonly T newFirstElement;
    private readonly T oldFirstElement;

    public KeyedPriorityQueueHeadChangedEventArgs(T oldFirstElement, T newFirstElement)
    {
        this.oldFirstElement = oldFirstElement;
        this.newFirstElement = newFirstElement;
    }
    
    /// <summary>
    ///     表示新获得的第一个元素。
    /// </summary>
    public T NewFirstElement { get { return newFirstElement; } }
    
    /// <summary>
    ///     表示原来的第一个元素。
    /// </summary>
    public T OldFirstElement { get { return oldFirstElement; } }
}
