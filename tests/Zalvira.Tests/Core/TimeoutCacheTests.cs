/*
 * Checks TimeoutCache against a clock the tests move by hand and a fetch delegate that counts its
 * calls. The two-type cache keeps one list keyed by a selector, and the three-type form keeps a
 * list per parameter. Each test checks when a call reuses the stored list and when it fetches
 * anew, including when two loads overlap with an Invalidate.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;
using Zalvira.WCF.Core;

namespace Zalvira.Tests.Core
{
    public class TimeoutCacheTests
    {
        /// <summary>
        /// Read by the cache through the clock delegate. Moving it forward is how a test makes
        /// entries expire.
        /// </summary>
        private DateTime clock = new DateTime(2024, 1, 1);
        private int fetches;

        private Task<List<string>> Fetch(params string[] values)
        {
            fetches++;
            return Task.FromResult(new List<string>(values));
        }

        [Fact]
        public async Task GetAll_CachedWithinTimeout_RefetchedWhenAskedAfterTimeoutOrInvalidate()
        {
            // Items are keyed by their length and stay fresh for 1000 ms, so 'bb' is found under
            // key 2.
            var cache = new TimeoutCache<int, string>(s => s.Length, 1000, () => clock);

            Assert.Equal(new[] { "a", "bb" }, await cache.GetAllAsync(true, () => Fetch("a", "bb")));
            await cache.GetAllAsync(true, () => Fetch("x"));
            Assert.Equal("bb", await cache.GetAsync(2, true, () => Task.FromResult("fetched")));
            // The second GetAll and the GetAsync were both served from the cache: one fetch so
            // far.
            Assert.Equal(1, fetches);

            // Passing false fetches even though the list is still fresh.
            await cache.GetAllAsync(false, () => Fetch("a"));
            clock = clock.AddSeconds(2);
            await cache.GetAllAsync(true, () => Fetch("a"));
            cache.Invalidate();
            Assert.Empty(await cache.GetAllAsync(true, () => { fetches++; return Task.FromResult<List<string>>(null); }));
            // Four fetches: the first, the forced one, the one after the clock moved two seconds
            // and the one after Invalidate. The null result comes back as an empty list.
            Assert.Equal(4, fetches);
        }

        [Fact]
        public async Task TimeoutZero_AlwaysFetches()
        {
            // A timeout of 0 keeps nothing fresh, so each call fetches and the counter goes up.
            var cache = new TimeoutCache<int, string>(s => 0, 0, () => clock);

            Assert.Equal("1", await cache.GetAsync(0, true, () => Task.FromResult((++fetches).ToString())));
            Assert.Equal("2", await cache.GetAsync(0, true, () => Task.FromResult((++fetches).ToString())));
        }

        [Fact]
        public async Task GetByParam_KeepsAListPerParam_InvalidateDropsOnlyThatParam()
        {
            var cache = new TimeoutCache<string, int, string>(60000, () => clock);

            await cache.GetByParam("p", true, () => Fetch("p1"));
            Assert.Equal(new[] { "q1" }, await cache.GetByParam("q", true, () => Fetch("q1")));
            Assert.Equal(new[] { "p1" }, await cache.GetByParam("p", true, () => Fetch("p2")));
            cache.Invalidate("p");
            Assert.Equal(new[] { "p3" }, await cache.GetByParam("p", true, () => Fetch("p3")));
            Assert.Equal(new[] { "q1" }, await cache.GetByParam("q", true, () => Fetch("q2")));
            // Three fetches, for p1, q1 and p3: invalidating p left q's list cached.
            Assert.Equal(3, fetches);
        }

        [Fact]
        public async Task ConcurrentCachedLoads_FetchOnce_AndInvalidateDiscardsALoadUnderWay()
        {
            var cache = new TimeoutCache<int, string>(s => 0, 60000, () => clock);
            var gate = new TaskCompletionSource<List<string>>();
            Func<Task<List<string>>> slow = () => { fetches++; return gate.Task; };

            var first = cache.GetAllAsync(true, slow);
            var second = cache.GetAllAsync(true, slow);
            // Invalidated while the shared fetch is pending. Both waiting callers still get its
            // result, but the result is not kept for later calls.
            cache.Invalidate();
            gate.SetResult(new List<string> { "old" });

            Assert.Equal(await first, await second);
            Assert.Equal(1, fetches);
            // The 'old' list was discarded, so this call fetches.
            Assert.Equal(new[] { "new" }, await cache.GetAllAsync(true, () => Fetch("new")));
        }
    }
}
