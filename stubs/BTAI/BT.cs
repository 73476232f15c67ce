// Stand-in for the BTAI behaviour-tree library (namespace BTAI; the library is not available here): a small tree
// with the node kinds the game builds. Each node answers Success or Failure at once (no node keeps running across
// ticks), and Root.Tick evaluates the whole tree again from the top.
//   Root      ticks every child in order, whatever they answer.
//   If(c)     fails when c is false; otherwise ticks every child in order and succeeds.
//   Sequence  ticks children in order and fails at the first failure; succeeds when all succeed.
//   Selector  ticks children in order and succeeds at the first success; fails when all fail.
//   Condition succeeds when its test is true.  Call runs its action and succeeds.
using System;
using System.Collections.Generic;

namespace BTAI
{
    public enum BTState
    {
        Failure,
        Success,
    }

    public static class BT
    {
        public static Root Root()
        {
            return new Root();
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Selector Selector(bool shuffle = false)
        {
            return new Selector(shuffle);
        }

        public static ConditionalBranch If(Func<bool> fn)
        {
            return new ConditionalBranch(fn);
        }

        public static Condition Condition(Func<bool> fn)
        {
            return new Condition(fn);
        }

        public static Call Call(Action fn)
        {
            return new Call(fn);
        }
    }

    public abstract class BTNode
    {
        public abstract BTState Tick();
    }

    /// <summary>A node with children; OpenBranch adds them and returns the branch, so trees are written nested.</summary>
    public abstract class Branch : BTNode
    {
        protected readonly List<BTNode> m_Children = new List<BTNode>();

        public Branch OpenBranch(params BTNode[] children)
        {
            m_Children.AddRange(children);
            return this;
        }

        /// <summary>Ticks every child in order; the answers are not used.</summary>
        protected void TickAll()
        {
            foreach (BTNode child in m_Children)
            {
                child.Tick();
            }
        }
    }

    public class Root : Branch
    {
        public override BTState Tick()
        {
            TickAll();
            return BTState.Success;
        }
    }

    public class ConditionalBranch : Branch
    {
        private readonly Func<bool> m_Fn;

        public ConditionalBranch(Func<bool> fn)
        {
            m_Fn = fn;
        }

        public override BTState Tick()
        {
            if (!m_Fn())
            {
                return BTState.Failure;
            }
            TickAll();
            return BTState.Success;
        }
    }

    public class Sequence : Branch
    {
        public override BTState Tick()
        {
            foreach (BTNode child in m_Children)
            {
                if (child.Tick() == BTState.Failure)
                {
                    return BTState.Failure;
                }
            }
            return BTState.Success;
        }
    }

    public class Selector : Branch
    {
        private readonly bool m_Shuffle;
        private readonly Random m_Random = new Random();

        public Selector(bool shuffle)
        {
            m_Shuffle = shuffle;
        }

        public override BTState Tick()
        {
            List<BTNode> order = new List<BTNode>(m_Children);
            if (m_Shuffle)
            {
                // Fisher-Yates: every order is equally likely.
                for (int i = order.Count - 1; i > 0; i--)
                {
                    int j = m_Random.Next(i + 1);
                    BTNode tmp = order[i];
                    order[i] = order[j];
                    order[j] = tmp;
                }
            }
            foreach (BTNode child in order)
            {
                if (child.Tick() == BTState.Success)
                {
                    return BTState.Success;
                }
            }
            return BTState.Failure;
        }
    }

    public class Condition : BTNode
    {
        private readonly Func<bool> m_Fn;

        public Condition(Func<bool> fn)
        {
            m_Fn = fn;
        }

        public override BTState Tick()
        {
            return m_Fn() ? BTState.Success : BTState.Failure;
        }
    }

    public class Call : BTNode
    {
        private readonly Action m_Fn;

        public Call(Action fn)
        {
            m_Fn = fn;
        }

        public override BTState Tick()
        {
            m_Fn();
            return BTState.Success;
        }
    }

    /// <summary>Something whose behaviour tree can be inspected.</summary>
    public interface IBTDebugable
    {
        Root GetAIRoot();
    }
}
