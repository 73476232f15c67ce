using System;
using System.Collections;
using System.Collections.Generic;

/**
 * 优先级队列，一个二叉堆
 * 队首为最小值
 */
public class PriorityQueue<T> where T : IComparable<T>
{
    /// <summary>
    /// Heap rule: items[i] &lt;= items[2i+1] and items[2i+2]. The list is public, and editing it
    /// directly breaks Push and Pop.
    /// </summary>
    public readonly List<T> items;
    public bool Contains(T item)
    {
        return items.Contains(item);
    }

    public PriorityQueue()
    {
        this.items = new List<T>();
    }

    public bool Empty
    {
        get { return this.items.Count == 0; }
    }

    public T First
    {
        get
        {
            // With one item this returns items[0]. On an empty queue the index -1 throws.
            if (this.items.Count <= 1) return this.items[this.items.Count - 1];
            return this.items[0];
        }
    }

    // 添加到堆中
    public void Push(T item)
    {
        // Only Push and Pop take the lock. Contains, First and enumeration do not.
        lock (this)
        {
            this.items.Add(item);
            // Here SiftDown moves the new last item toward the root, the reverse of the usual
            // naming.
            this.SiftDown(0, this.items.Count - 1);
        }
    }

    // 移除最小值
    public T Pop()
    {
        lock (this)
        {
            T returnItem;
            // Throws on an empty queue. The last item fills the root and then sinks back into
            // place.
            T lastItem = this.items[this.items.Count - 1];
            this.items.RemoveAt(this.items.Count - 1);

            if (this.items.Count == 0)
                returnItem = lastItem;
            else
            {
                returnItem = this.items[0];
                this.items[0] = lastItem;
                this.SiftUp(0);
            }

            return returnItem;
        }
    }

    int Compare(T A, T B)
    {
        return A.CompareTo(B);
    }

    private void SiftDown(int startpos, int pos)
    {
        T newItem = this.items[pos];

        // Follow the path to the root, moving parents down until finding a place
        // newItem fits.
        while (pos > startpos)
        {
            int parentpos = (pos - 1) >> 1;
            T parent = this.items[parentpos];
            if (Compare(parent, newItem) <= 0) break;
            this.items[pos] = parent;
            pos = parentpos;
        }
        this.items[pos] = newItem;
    }

    private void SiftUp(int pos)
    {
        int endpos = this.items.Count;
        int startpos = pos;
        T newItem = this.items[pos];

        // Bubble up the smaller child until hitting a leaf.
        int childpos = 2 * pos + 1; // leftmost child position
        while (childpos < endpos)
        {
            // Set childpos to index of smaller child.
            int rightpos = childpos + 1;
            // On a tie the right child is chosen.
            if (rightpos < endpos && Compare(this.items[rightpos], this.items[childpos]) <= 0)
                childpos = rightpos;
            // Move the smaller child up.
            this.items[pos] = this.items[childpos];
            pos = childpos;
            childpos = 2 * pos + 1;
        }

        // The leaf at pos is empty now.  Put newItem there, and bubble it up
        // to its final resting place (by sifting its parents down).
        this.items[pos] = newItem;
        this.SiftDown(startpos, pos);
    }
    /// <summary>
    /// Yields items in heap storage order, not sorted order.
    /// </summary>
    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < items.Count; i++)
        {
            yield return items[i];
        }
    }
}
