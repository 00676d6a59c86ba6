/*
 * Logs events to Firebase Analytics under their own names, turning each value into a Firebase
 * Parameter according to the type the event key declares for that position. CreateDefault accepts
 * every event through an AllFilter.
 */
using Firebase.Analytics;

namespace HyperCasual.Analytics.Adapters
{
    /// <summary>
    /// Firebase分析工具适配器
    /// 发送命名和参数不加换算的原样发送适配器
    /// </summary>
    public class FirebaseAnalyticsAdapter : FilteredAnalyticsAdapter
    {
        public FirebaseAnalyticsAdapter() { }

        /// <summary>
        /// 创建带标准筛选器的Firebase分析工具的适配器。
        /// </summary>
        /// <returns>FirebaseAnalyticsAdapter</returns>
        public static FirebaseAnalyticsAdapter CreateDefault()
        {
            var adapter = new FirebaseAnalyticsAdapter();
            adapter.AddFilter(
                new AllFilter()
            );
            return adapter;
        }

        /// <summary>
        /// 将 Event 原貌发送到 Firebase Analytics。
        /// </summary>
        /// <param name="eventKey">发送的事件</param>
        /// <param name="parameters">配置</param>
        protected override void Send(IEventKey eventKey, object[] parameters)
        {
            var paramArray = new Parameter[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                // Names and types are read from the key by index, so both lists must cover every
                // value passed.
                paramArray[i] = ToParameter(eventKey.ParameterNames[i], eventKey.ParameterTypes[i], parameters[i]);
            }
            SendEvent(eventKey.EventName, paramArray);
        }

        /// <summary>
        /// 从参数转换到 Firebase.Analytics.Parameter
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="type">类型</param>
        /// <param name="parameter">参数</param>
        /// <returns>参数</returns>
        private Parameter ToParameter(string name, System.Type type, object parameter)
        {
            // Conversion follows the declared type, not the value's runtime type; unboxing needs
            // an exact match, so a boxed int under a declared long would throw
            // InvalidCastException.
            if (type == typeof(int))
            {
                return new Parameter(name, (int)parameter);
            }
            if (type == typeof(long))
            {
                return new Parameter(name, (long)parameter);
            }
            if (type == typeof(float))
            {
                return new Parameter(name, (float)parameter);
            }
            if (type == typeof(double))
            {
                return new Parameter(name, (double)parameter);
            }
            if (type == typeof(bool))
            {
                // Bools are sent as numbers, true as 1 and false as 0.
                return new Parameter(name, ((bool)parameter) ? 1 : 0);
            }
            // Every other declared type, strings included, is sent as ToString(); a null value
            // throws NullReferenceException here.
            return new Parameter(name, parameter.ToString()); // string
        }

        /// <summary>
        /// 将事件和parameter发送到 Firebase Analytics。
        /// </summary>
        /// <param name="name">Event name</param>
        /// <param name="parameters">Optional parameter</param>
        private void SendEvent(string name, params Parameter[] parameters)
        {
            FirebaseAnalytics.LogEvent(name, parameters);
        }
    }
}
