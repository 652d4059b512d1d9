/*
 * Caches service results in memory, as one entry per key plus one whole list, each kept until
 * timeoutMs has passed since it was stored. All reads and writes of the shared state happen under
 * one lock. Fetches run on the thread pool outside that lock, and a fetch stores its result only
 * if no Invalidate has happened since it started, which the generation counter tracks. A completed
 * GetAllAsync also replaces the per-key entries. The three-parameter class keeps one list-only
 * cache per parameter value.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalvira.WCF.Core
{
    /// <summary>
    /// Values fetched from a service, kept for timeoutMs after loading (0 keeps nothing, so every call fetches).
    /// Callers asking for cached data while the same load is under way share that load. Invalidate drops
    /// everything, including what a load under way would store.
    /// </summary>
    public class TimeoutCache<K, V>
    {
        private readonly Func<V, K> keyOf;
        private readonly TimeSpan timeout;
        private readonly Func<DateTime> now;
        private readonly object sync = new object();
        private readonly Dictionary<K, (V Value, DateTime Loaded)> items = new Dictionary<K, (V, DateTime)>();
        /// <summary>
        /// Loads under way, one per key. The next uncached call replaces a completed or faulted
        /// load, so a failed fetch is tried again.
        /// </summary>
        private readonly Dictionary<K, Task<V>> itemLoads = new Dictionary<K, Task<V>>();
        private List<V> all;
        private DateTime allLoaded;
        private Task<List<V>> allLoad;
        /// <summary>
        /// Invalidate raises this value. Each load captures it at start and discards its result if
        /// the value has changed by the time the fetch returns.
        /// </summary>
        private int generation;

        /// <param name="keyOf">Key of a value, so that GetAllAsync also fills GetAsync; null stores the list only.</param>
        public TimeoutCache(Func<V, K> keyOf, int timeoutMs, Func<DateTime> now)
        {
            this.keyOf = keyOf;
            this.timeout = TimeSpan.FromMilliseconds(timeoutMs);
            this.now = now;
        }

        /// <summary>
        /// The comparison is strict: with a 60000 ms timeout, an entry loaded at t is fresh at t+59
        /// s and stale at t+60 s.
        /// </summary>
        private bool IsFresh(DateTime loaded) => now() - loaded < timeout;

        public async Task<V> GetAsync(K key, bool useCache, Func<Task<V>> fetch)
        {
            Task<V> load;
            lock (sync)
            {
                bool cached = useCache && timeout > TimeSpan.Zero;
                if (cached && items.TryGetValue(key, out var entry) && IsFresh(entry.Loaded))
                {
                    return entry.Value;
                }

                // A caller joins an unfinished load only when caching. With useCache false, each
                // call starts its own fetch and takes over the slot for later callers.
                if (!cached || !itemLoads.TryGetValue(key, out load) || load.IsCompleted)
                {
                    int gen = generation;
                    itemLoads[key] = load = Task.Run(async () =>
                    {
                        V value = await fetch();
                        lock (sync)
                        {
                            // Null results are not stored, so a later call fetches again.
                            if (gen == generation && value != null)
                            {
                                items[key] = (value, now());
                            }
                        }
                        return value;
                    });
                }
            }
            return await load;
        }

        /// <summary>
        /// The whole list (never null), fetched anew unless useCache and it was loaded within the timeout.
        /// </summary>
        public async Task<List<V>> GetAllAsync(bool useCache, Func<Task<List<V>>> fetch)
        {
            Task<List<V>> load;
            lock (sync)
            {
                bool cached = useCache && timeout > TimeSpan.Zero;
                if (cached && all != null && IsFresh(allLoaded))
                {
                    // Callers get copies, so changing a returned list leaves the cached one
                    // intact.
                    return new List<V>(all);
                }

                if (!cached || allLoad == null || allLoad.IsCompleted)
                {
                    int gen = generation;
                    allLoad = Task.Run(async () =>
                    {
                        List<V> list = await fetch() ?? new List<V>();
                        lock (sync)
                        {
                            if (gen == generation)
                            {
                                all = list;
                                allLoaded = now();
                                // The per-key entries are rebuilt from the new list. When keys
                                // repeat, the last value wins, and without keyOf the entries stay
                                // empty.
                                items.Clear();
                                if (keyOf != null)
                                {
                                    foreach (V value in list)
                                    {
                                        items[keyOf(value)] = (value, allLoaded);
                                    }
                                }
                            }
                        }
                        return list;
                    });
                }
                load = allLoad;
            }
            return new List<V>(await load);
        }

        public void Invalidate()
        {
            lock (sync)
            {
                generation++;
                items.Clear();
                // Forgetting loads under way makes the next call fetch anew instead of joining a
                // load whose result will be discarded.
                itemLoads.Clear();
                all = null;
                allLoad = null;
            }
        }
    }

    /// <summary>
    /// A list per parameter P (e.g. templates per template type), each kept as TimeoutCache&lt;K,V&gt; keeps its list.
    /// </summary>
    public class TimeoutCache<P, K, V>
    {
        private readonly int timeoutMs;
        private readonly Func<DateTime> now;
        private readonly Dictionary<P, TimeoutCache<K, V>> caches = new Dictionary<P, TimeoutCache<K, V>>();

        public TimeoutCache(int timeoutMs, Func<DateTime> now)
        {
            this.timeoutMs = timeoutMs;
            this.now = now;
        }

        private TimeoutCache<K, V> CacheOf(P p)
        {
            lock (caches)
            {
                if (!caches.TryGetValue(p, out var cache))
                {
                    // Per-parameter caches have no key function, so only their list is kept.
                    caches[p] = cache = new TimeoutCache<K, V>(null, timeoutMs, now);
                }
                return cache;
            }
        }

        public async Task<IReadOnlyList<V>> GetByParam(P p, bool useCache, Func<Task<List<V>>> fetch)
        {
            return await CacheOf(p).GetAllAsync(useCache, fetch);
        }

        /// <summary>
        /// Creates the cache for p if it is absent, then drops its list.
        /// </summary>
        public void Invalidate(P p) => CacheOf(p).Invalidate();
    }
}
