namespace HyperCasual.Analytics
{
    /// <summary>
    /// 由EventKey筛选事件: 対象のイベントなら true
    /// </summary>
    public interface EventKeyFilter
    {
        bool IsTargetEventKey(IEventKey eventKey);
    }
}
