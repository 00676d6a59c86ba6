namespace HyperCasual.Analytics
{
    /// <summary>
    /// 分析イベントの定義: イベント名とパラメータの名前・型
    /// </summary>
    public interface IEventKey
    {
        string EventName { get; }
        int ParameterCount { get; }
        string[] ParameterNames { get; }
        System.Type[] ParameterTypes { get; }

        /// <summary>
        /// 主パラメータの位置 (値を一つだけ送るサービス用)
        /// </summary>
        int MainParamIndex { get; }
    }
}
