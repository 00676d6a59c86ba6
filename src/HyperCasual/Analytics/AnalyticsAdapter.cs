/*
 * Base for analytics adapters. The generic SendEvent overloads tie each value's type to the event
 * key's type arguments at compile time, then pass the values as an object array to the subclass's
 * _SendEvent, whose boolean result says whether the event was sent.
 */
namespace HyperCasual.Analytics
{
    /// <summary>
    /// 分析工具适配器的基类
    /// </summary>
    public abstract class AnalyticsAdapter : IAdapter
    {
        /// <summary>
        /// 将event送到analytics 
        /// </summary>
        /// <returns>送った場合はtrue送らなかった場合はfalse</returns>
        protected internal abstract bool _SendEvent(IEventKey eventKey, params object[] parameters);

        protected AnalyticsAdapter() {}

        public bool SendEvent(EventKey eventKey)
        {
            // With no values the params array is empty, so subclasses see parameters.Length 0.
            return _SendEvent(eventKey);
        }

        public bool SendEvent<T1>(EventKey<T1> eventKey, T1 p1)
        {
            return _SendEvent(eventKey, p1);
        }

        public bool SendEvent<T1, T2>(EventKey<T1, T2> eventKey, T1 p1, T2 p2)
        {
            return _SendEvent(eventKey, p1, p2);
        }

        public bool SendEvent<T1, T2, T3>(EventKey<T1, T2, T3> eventKey, T1 p1, T2 p2, T3 p3)
        {
            return _SendEvent(eventKey, p1, p2, p3);
        }

        public bool SendEvent<T1, T2, T3, T4>(EventKey<T1, T2, T3, T4> eventKey, T1 p1, T2 p2, T3 p3, T4 p4)
        {
            return _SendEvent(eventKey, p1, p2, p3, p4);
        }
    }
}
