/*
 * Defines analytics event keys. Each generic EventKey fixes the number and types of its parameters
 * through its type arguments. It passes the event name, the parameter types and names, and the
 * main parameter position to EventKeyBase, which exposes them through IEventKey. IAdapter has one
 * SendEvent overload per arity, so an adapter receives values whose types the compiler has matched
 * to the key.
 */
using System;

namespace HyperCasual.Analytics
{
    /// <summary>
    /// イベントキーの共通部分。型引数の数がパラメータの数を決めるので、各キーは互いに派生しない。
    /// </summary>
    public abstract class EventKeyBase : IEventKey
    {
        protected EventKeyBase(string eventName, Type[] parameterTypes, string[] parameterNames, int mainParamIndex)
        {
            EventName = eventName;
            ParameterTypes = parameterTypes;
            ParameterNames = parameterNames;
            MainParamIndex = mainParamIndex;
        }

        public string EventName { get; private set; }
        /// <summary>
        /// The count comes from the names array, so a key with one name reports 1. Every subclass
        /// builds the types array alongside it with the same length.
        /// </summary>
        public int ParameterCount { get { return ParameterNames.Length; } }
        public string[] ParameterNames { get; private set; }
        public Type[] ParameterTypes { get; private set; }
        public int MainParamIndex { get; private set; }
    }

    /// <summary>
    /// パラメータなしのイベントキー
    /// </summary>
    public class EventKey : EventKeyBase
    {
        /// <summary>
        /// MainParamIndex is still 0 here, which points into empty arrays, so a reader must check
        /// ParameterCount before using it.
        /// </summary>
        public EventKey(string eventName) : base(eventName, new Type[0], new string[0], 0) { }
    }

    public class EventKey<T1> : EventKeyBase
    {
        public EventKey(string eventName, string p1Name, int mainParamIndex = 0)
            : base(eventName, new[] { typeof(T1) }, new[] { p1Name }, mainParamIndex) { }
    }

    public class EventKey<T1, T2> : EventKeyBase
    {
        public EventKey(string eventName, string p1Name, string p2Name, int mainParamIndex = 0)
            : base(eventName, new[] { typeof(T1), typeof(T2) }, new[] { p1Name, p2Name }, mainParamIndex) { }
    }

    public class EventKey<T1, T2, T3> : EventKeyBase
    {
        public EventKey(string eventName, string p1Name, string p2Name, string p3Name, int mainParamIndex = 0)
            : base(eventName, new[] { typeof(T1), typeof(T2), typeof(T3) }, new[] { p1Name, p2Name, p3Name }, mainParamIndex) { }
    }

    public class EventKey<T1, T2, T3, T4> : EventKeyBase
    {
        public EventKey(string eventName, string p1Name, string p2Name, string p3Name, string p4Name, int mainParamIndex = 0)
            : base(eventName, new[] { typeof(T1), typeof(T2), typeof(T3), typeof(T4) }, new[] { p1Name, p2Name, p3Name, p4Name }, mainParamIndex) { }
    }
}
