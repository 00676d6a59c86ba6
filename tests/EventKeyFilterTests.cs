/*
 * Exercises the event key filters that decide which events an adapter takes: combining them with
 * And and Not, and matching by a name set, by exact key instance and by argument count. The last
 * test shows that an adapter with no filter set sends nothing and records nothing.
 */
using Firebase.Analytics;
using HyperCasual.Analytics;
using HyperCasual.Analytics.Adapters;
using Xunit;

namespace Tests
{
    public class EventKeyFilterTests
    {
        static readonly EventKey None = new EventKey("app_open");
        static readonly EventKey<int> One = new EventKey<int>("stage_start", "stage");

        public EventKeyFilterTests()
        {
            Scene.Reset();
        }

        [Fact]
        public void AndCopiesTheChildrenOfAnotherAndFilter()
        {
            // outer copies inner's children when it is built. Adding OneArgFilter to inner
            // afterwards therefore changes inner but not outer, which is why None still passes
            // outer but fails inner.
            var inner = new AndFilter(new AllFilter());
            var outer = new ZeroArgFilter().And(inner);
            inner.AddFilter(new OneArgFilter());

            Assert.True(outer.IsTargetEventKey(None));
            Assert.False(inner.IsTargetEventKey(None));
            Assert.False(outer.IsTargetEventKey(One));
        }

        [Fact]
        public void NotOfANotIsTheInnerFilter()
        {
            var zero = new ZeroArgFilter();

            Assert.False(zero.Not().IsTargetEventKey(None));
            // Not of a Not hands back the same inner object, not a new wrapper.
            Assert.Same(zero, zero.Not().Not());
        }

        [Fact]
        public void NameKeyListAndArgumentCountFilters()
        {
            // The name filter keeps the set by reference, so adding app_open afterwards makes None
            // match.
            var names = new System.Collections.Generic.HashSet<string> { "stage_start" };
            var byName = new EventNameFilter(names);
            var byKey = new EventKeyListFilter(One);

            Assert.True(byName.IsTargetEventKey(One));
            Assert.False(byName.IsTargetEventKey(None));
            names.Add("app_open");
            Assert.True(byName.IsTargetEventKey(None));
            Assert.True(byKey.IsTargetEventKey(One));
            // The key-list filter matches by instance: a new key with the same name and parameter
            // is refused.
            Assert.False(byKey.IsTargetEventKey(new EventKey<int>("stage_start", "stage")));
            Assert.True(new ZeroArgFilter().IsTargetEventKey(None));
            Assert.False(new ZeroArgFilter().IsTargetEventKey(One));
            Assert.True(new OneArgFilter().IsTargetEventKey(One));
            Assert.False(new OneArgFilter().IsTargetEventKey(None));
        }

        [Fact]
        public void AnAdapterWithNoFilterSendsNothing()
        {
            Assert.False(new FirebaseAnalyticsAdapter().SendEvent(One, 1));
            Assert.Empty(FirebaseAnalytics.Received);
        }
    }
}
