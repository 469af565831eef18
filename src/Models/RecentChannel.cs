/*
 * SQLite row that records when a channel was accessed, stored in the RecentChannels table.
 */
using System;
using SQLite;
using Newtonsoft.Json;

namespace WelriTro.X.Common.Models
{
    [Table("RecentChannels")]
    public class RecentChannel
    {
        public RecentChannel()
        {
        }
        public RecentChannel(Guid key, DateTime accessed)
        {
            Key = key;
            Accessed = accessed;
        }

        /// <summary>
        /// The primary key is the nullable Id rather than Key, so one channel can have several
        /// access rows.
        /// </summary>
        [PrimaryKey]
        public int? Id { get; set; }

        [Column("Key")]
        public Guid Key { get; set; }

        [Column("Accessed")]
        public DateTime Accessed { get; set; }
    }
}
