/*
 * Contract for an analytics service adapter: one SendEvent per key arity, taking the key and
 * values typed to match it, and returning a bool.
 */
namespace HyperCasual.Analytics
{
    /// <summary>
    /// 分析工具适配器: AnalyticsManager が登録して event を渡す。
    /// </summary>
    public interface IAdapter
    {
        bool SendEvent(EventKey eventKey);
        bool SendEvent<T1>(EventKey<T1> eventKey, T1 p1);
        bool SendEvent<T1, T2>(EventKey<T1, T2> eventKey, T1 p1, T2 p2);
        bool SendEvent<T1, T2, T3>(EventKey<T1, T2, T3> eventKey, T1 p1, T2 p2, T3 p3);
        bool SendEvent<T1, T2, T3, T4>(EventKey<T1, T2, T3, T4> eventKey, T1 p1, T2 p2, T3 p3, T4 p4);
    }
}
