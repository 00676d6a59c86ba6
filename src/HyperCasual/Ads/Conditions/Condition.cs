/*
 * Wraps a predicate deciding whether an ad may show; IsSatisfied calls it afresh each time, so the
 * answer tracks current state.
 */
using System;

namespace HyperCasual.Ads.Conditions
{
    /// <summary>
    /// 広告を表示してよいかの条件
    /// </summary>
    public class Condition
    {
        readonly Func<bool> isSatisfied;

        public Condition(Func<bool> isSatisfied)
        {
            this.isSatisfied = isSatisfied;
        }

        public bool IsSatisfied()
        {
            return this.isSatisfied();
        }
    }
}
