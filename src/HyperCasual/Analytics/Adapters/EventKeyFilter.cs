/*
 * Composable predicates that decide whether an IEventKey is accepted. Leaf filters test the
 * parameter count, the event name or membership in a key set, NotFilter inverts one filter, and
 * AndFilter requires all of its members. The And and Not extension methods build these
 * combinations while keeping them flat, so a double negation is unwrapped and nested AndFilters
 * merge into one list.
 */
using System.Collections.Generic;

namespace HyperCasual.Analytics.Adapters
{
    /// <summary>
    /// 由EventKey筛选事件
    /// </summary>
    public static class EventKeyFilterExtensions
    {
        /// <summary>
        /// 将两个过滤器的条件结合起来（AND）。
        /// </summary>
        public static EventKeyFilter And(this EventKeyFilter f1, EventKeyFilter f2)
        {
            // Returns a new AndFilter, so neither argument is changed; when f1 or f2 is itself an
            // AndFilter, its members are copied into the new list.
            return new AndFilter(f1, f2);
        }

        /// <summary>
        /// 反转过滤器的条件
        /// </summary>
        public static EventKeyFilter Not(this EventKeyFilter f)
        {
            // Not applied to a NotFilter returns the wrapped filter itself, so f.Not().Not() gives
            // back f rather than two layers.
            if (f is NotFilter)
            {
                return ((NotFilter)f).Inner;
            }
            else
            {
                return new NotFilter(f);
            }
        }
    }

    public class NotFilter : EventKeyFilter // 反转过滤器
    {
        private EventKeyFilter inner;
        public NotFilter(EventKeyFilter inner)
        {
            this.inner = inner;
        }

        public EventKeyFilter Inner { get { return inner; } }

        public bool IsTargetEventKey(IEventKey eventKey)
        {
            return !inner.IsTargetEventKey(eventKey);
        }
    }

    public class AndFilter : EventKeyFilter // 结合过滤器
    {
        private List<EventKeyFilter> filters = new List<EventKeyFilter>();

        public AndFilter(params EventKeyFilter[] filters)
        {
            foreach (EventKeyFilter filter in filters)
            {
                AddFilter(filter);
            }
        }

        public AndFilter AddFilter(EventKeyFilter filter)
        {
            // Only the members of another AndFilter are copied, never the AndFilter itself. Since
            // the constructor also goes through here, the list never holds an AndFilter, and later
            // additions to the source filter are not seen.
            if (filter is AndFilter)
            {
                foreach (EventKeyFilter filter2 in ((AndFilter)filter).filters)
                {
                    filters.Add(filter2);
                }
            }
            else
            {
                filters.Add(filter);
            }
            return this;
        }

        public bool IsTargetEventKey(IEventKey eventKey)
        {
            // Stops at the first filter that rejects the key; with no filters the loop is skipped
            // and every key is accepted.
            foreach (EventKeyFilter filter in filters)
            {
                if (!filter.IsTargetEventKey(eventKey))
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class AllFilter : EventKeyFilter // 所有过滤器
    {
        public AllFilter() { }

        public bool IsTargetEventKey(IEventKey eventKey)
        {
            return true;
        }
    }

    public class ZeroArgFilter : EventKeyFilter // 过滤了0参数事件的筛选器
    {
        public ZeroArgFilter() { }

        public bool IsTargetEventKey(IEventKey eventKey)
        {
            return eventKey.ParameterCount == 0;
        }
    }

    public class OneArgFilter : EventKeyFilter // 过滤了1参数事件的筛选器
    {
        public OneArgFilter() { }

        public bool IsTargetEventKey(IEventKey eventKey)
        {
            return eventKey.ParameterCount == 1;
        }
    }

    public class EventNameFilter : EventKeyFilter // 按事件名过滤
    {
        private HashSet<string> eventNames;
        public EventNameFilter(HashSet<string> eventNames)
        {
            // Keeps the caller's set and its comparer, so later edits to that set change what the
            // filter accepts; the params constructor builds its own set, where duplicate names
            // collapse and matching is case-sensitive.
            this.eventNames = eventNames;
        }
        public EventNameFilter(params string[] eventNames)
        {
            this.eventNames = new HashSet<string>();
            foreach (string name in eventNames)
            {
                this.eventNames.Add(name);
            }
        }

        public bool IsTargetEventKey(IEventKey eventKey)
        {
            return eventNames.Contains(eventKey.EventName);
        }
    }

    public class EventKeyListFilter : EventKeyFilter // 按IEventKey对象清单过滤
    {
        private HashSet<IEventKey> eventNames;
        public EventKeyListFilter(HashSet<IEventKey> eventNames)
        {
            this.eventNames = eventNames;
        }
        public EventKeyListFilter(params IEventKey[] eventNames)
        {
            this.eventNames = new HashSet<IEventKey>();
            foreach (IEventKey name in eventNames)
            {
                this.eventNames.Add(name);
            }
        }

        public bool IsTargetEventKey(IEventKey eventKey)
        {
            // Membership uses the IEventKey implementation's Equals and GetHashCode, so a key
            // matches only if it equals one registered here by that definition.
            return eventNames.Contains(eventKey);
        }
    }
}
