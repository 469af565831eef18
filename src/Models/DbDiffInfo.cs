/*
 * Summarizes how a newly fetched channel list differs from the channels stored in a SQLite table,
 * matching channels by their Key. Each side is reduced to a map from key to hash code. Set
 * operations on the keys then count the added, deleted and changed channels.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelriTro.X.Common.Models
{
    public class DbDiffInfo
    {
        public int Total { get; private set; }
        public int OldTotal { get; private set; }

        public int Added { get; private set; }
        public int Deleted { get; private set; }
        public int Updated { get; private set; }

        public bool HasChanges { get { return Added != 0 || Deleted != 0 || Updated != 0; } }

        public DbDiffInfo(SQLite.TableQuery<WelriTro.Common.Models.TvChannel> existingChannels, List<WelriTro.Common.Models.TvChannel> newChannels)
        {
            // ToDictionary runs the query, and it throws ArgumentException if two channels share a
            // Key. The new list behaves the same way.
            var existingItems = existingChannels.ToDictionary(tvc => tvc.Key, tvc => tvc.GetHashCode());
            var newItems = newChannels.ToDictionary(cc => cc.Key, cc => cc.GetHashCode());

            var intersection = newItems.Keys.Intersect(existingItems.Keys).ToList();

            Total = newItems.Count;
            OldTotal = existingItems.Count;            
            Added = newItems.Keys.Except(existingItems.Keys).Count();
            Deleted = existingItems.Keys.Except(newItems.Keys).Count();
            // A channel on both sides counts as updated when its hash code differs, so the result
            // depends on how TvChannel computes GetHashCode. For example, if A and B are stored
            // and B and C are fetched with B's hash changed, the result is Added 1, Deleted 1,
            // Updated 1.
            Updated = intersection.Count(k => newItems[k] != existingItems[k]);
        }
    }
}
