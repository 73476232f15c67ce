using System.Collections.Generic;

/// <summary>
/// A binary min-heap of values, each stored under a unique key so it can be removed before it
/// reaches the head. The smallest priority comes out first; equal priorities come out in the
/// order they were enqueued.
/// </summary>
public class KeyedPriorityQueue<K, V, P>
{
    private class HeapNode
    {
        public K Key;
        public V Value;
        public P Priority;
        public long Order;
    }

    private List<HeapNode> m_Heap = new List<HeapNode>();
    private Dictionary<K, int> m_Index = new Dictionary<K, int>();
    private IComparer<P> m_Comparer = Comparer<P>.Default;
    private long m_NextOrder = 0;

    public int Count { get { return m_Heap.Count; } }

    /// <summary>
    /// Adds value under key; the key must not be in the queue already.
    /// </summary>
    public void Enqueue(K key, V value, P priority)
    {
        HeapNode node = new HeapNode();
        node.Key = key;
        node.Value = value;
        node.Priority = priority;
        node.Order = m_NextOrder++;
        m_Heap.Add(node);
        m_Index.Add(key, m_Heap.Count - 1);
        SiftUp(m_Heap.Count - 1);
    }

    /// <summary>
    /// Removes and returns the value with the smallest priority; default(V) if empty.
    /// </summary>
    public V Dequeue()
    {
        if (m_Heap.Count == 0)
        {
            return default(V);
        }
        V value = m_Heap[0].Value;
        RemoveAt(0);
        return value;
    }

    /// <summary>
    /// The value with the smallest priority, left in place; default(V) if empty.
    /// </summary>
    public V Peek()
    {
        if (m_Heap.Count == 0)
        {
            return default(V);
        }
        return m_Heap[0].Value;
    }

    /// <summary>
    /// Removes the value stored under key and returns it; default(V) if the key is not queued.
    /// </summary>
    public V Remove(K key)
    {
        int index;
        if (!m_Index.TryGetValue(key, out index))
        {
            return default(V);
        }
        V value = m_Heap[index].Value;
        RemoveAt(index);
        return value;
    }

    private void RemoveAt(int index)
    {
        int last = m_Heap.Count - 1;
        m_Index.Remove(m_Heap[index].Key);
        if (index != last)
        {
            m_Heap[index] = m_Heap[last];
            m_Index[m_Heap[index].Key] = index;
        }
        m_Heap.RemoveAt(last);
        if (index < m_Heap.Count)
        {
            SiftDown(index);
            SiftUp(index);
        }
    }

    private bool IsBefore(HeapNode a, HeapNode b)
    {
        int cmp = m_Comparer.Compare(a.Priority, b.Priority);
        if (cmp != 0)
        {
            return cmp < 0;
        }
        return a.Order < b.Order;
    }

    private void Swap(int i, int j)
    {
        HeapNode tmp = m_Heap[i];
        m_Heap[i] = m_Heap[j];
        m_Heap[j] = tmp;
        m_Index[m_Heap[i].Key] = i;
        m_Index[m_Heap[j].Key] = j;
    }

    private void SiftUp(int index)
    {
        while (index > 0)
        {
            int parent = (index - 1) / 2;
            if (!IsBefore(m_Heap[index], m_Heap[parent]))
            {
                break;
            }
            Swap(index, parent);
            index = parent;
        }
    }

    private void SiftDown(int index)
    {
        while (true)
        {
            int left = index * 2 + 1;
            int right = left + 1;
            int smallest = index;
            if (left < m_Heap.Count && IsBefore(m_Heap[left], m_Heap[smallest]))
            {
                smallest = left;
            }
            if (right < m_Heap.Count && IsBefore(m_Heap[right], m_Heap[smallest]))
            {
                smallest = right;
            }
            if (smallest == index)
            {
                break;
            }
            Swap(index, smallest);
            index = smallest;
        }
    }
}
