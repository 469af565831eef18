/*
 * SQLite row that marks a channel as a favorite. It is stored in the FavoriteChannels table with
 * the channel Key as the primary key.
 */
using System;
using SQLite;

namespace WelriTro.X.Common.Models
{
    [Table("FavoriteChannels")]
    public class FavoriteChannel
    {
        /// <summary>
        /// SQLite needs this parameterless constructor to build instances when it reads rows.
        /// </summary>
        public FavoriteChannel()
        {            
        }

        public FavoriteChannel(Guid key)
        {
            Key = key;
            Created = DateTime.UtcNow;            
        }

        [PrimaryKey]
        public Guid Key { get; set; }

        [Column("Created")]
        public DateTimeOffset Created { get; set; }
    }

}
