/*
 * Fans each analytics event out to adapters fixed in the private constructor: four default ones,
 * plus a log adapter in debug builds. Instance builds the manager, and with it every adapter, on
 * first access. Each SendEvent overload takes a key typed by its zero to four parameters, and
 * forwards the same key and values to every adapter in list order.
 */
using System.Collections.Generic;
using UnityEngine;
using HyperCasual.Analytics.Adapters;

namespace HyperCasual.Analytics
{
    /// <summary>
    /// 登録した全ての適配器へイベントを渡す。適配器は生成時に自分で登録する。
    /// </summary>
    public class AnalyticsManager
    {
        static AnalyticsManager instance;
        public static AnalyticsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AnalyticsManager();
                }
                return instance;
            }
        }

        readonly List<IAdapter> adapters = new List<IAdapter>();

        AnalyticsManager()
        {
            this.adapters.Add(FirebaseAnalyticsAdapter.CreateDefault());
            this.adapters.Add(FacebookAnalyticsAdapter.CreateDefault());
            this.adapters.Add(TenjinAdapter.CreateDefault());
            this.adapters.Add(UnityAnalyticsAdapter.CreateDefault());
            // Read once, at construction; setting isDebugBuild later adds no log adapter.
            if (Debug.isDebugBuild)
            {
                this.adapters.Add(new UnityLogAnalyticsAdapter());
            }
        }

        public void SendEvent(EventKey eventKey)
        {
            // Adapters are called one after another, in the order they were added above.
            this.adapters.ForEach(a => a.SendEvent(eventKey));
        }

        public void SendEvent<T1>(EventKey<T1> eventKey, T1 p1)
        {
            this.adapters.ForEach(a => a.SendEvent(eventKey, p1));
        }

        public void SendEvent<T1, T2>(EventKey<T1, T2> eventKey, T1 p1, T2 p2)
        {
            this.adapters.ForEach(a => a.SendEvent(eventKey, p1, p2));
        }

        public void SendEvent<T1, T2, T3>(EventKey<T1, T2, T3> eventKey, T1 p1, T2 p2, T3 p3)
        {
            this.adapters.ForEach(a => a.SendEvent(eventKey, p1, p2, p3));
        }

        public void SendEvent<T1, T2, T3, T4>(EventKey<T1, T2, T3, T4> eventKey, T1 p1, T2 p2, T3 p3, T4 p4)
        {
            this.adapters.ForEach(a => a.SendEvent(eventKey, p1, p2, p3, p4));
        }
    }
}
