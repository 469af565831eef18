/*
 * Channel record stored in a SQLite table and exchanged as JSON under short property names. Its
 * hash code is built from the values of its properties.
 */
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using SQLite;

namespace WelriTro.Common.Models
{
    [Table("TvChannels")]
    public class TvChannel
    {
        const int BaseHash = 17;
        const int Multiplier = 31;

        /// <summary>
        /// Sorting by name makes the hash combine properties in a fixed order. Only properties are
        /// collected, so the Created field takes no part in the hash.
        /// </summary>
        static readonly PropertyInfo[] properties =
            typeof(TvChannel)
            .GetRuntimeProperties()
            .OrderBy(p => p.Name)
            .ToArray();
        [JsonProperty(PropertyName = "crtd")]
        public DateTime Created;

        public TvChannel()
        {
        }

        /// <summary>
        /// Used when creating a channel locally: it assigns a fresh random key and the current UTC
        /// time. The parameterless constructor leaves every member at its default for SQLite and
        /// JSON to fill.
        /// </summary>
        public TvChannel(string name)
        {
            Name = name;
            Key = Guid.NewGuid();
            Created = DateTime.UtcNow;
        }

        [PrimaryKey]
        [JsonProperty(PropertyName = "key")]
        public Guid Key { get; set; }
        [Column("Name")]
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
        [Column("Language")]
        [JsonProperty(PropertyName = "lang")]
        public string Language { get; set; }
        [NotNull]
        [Column("MediaUrl")]
        [JsonProperty(PropertyName = "url")]
        public string MediaUrl { get; set; }
        [Column("IconUrl")]
        [JsonProperty(PropertyName = "icon")]
        public string IconUrl { get; set; }
        [Column("HomeUrl")]
        [JsonProperty(PropertyName = "home")]
        public string HomeUrl { get; set; }
        [Column("AspectRatio")]
        [JsonProperty(PropertyName = "aspc")]
        public double? AspectRatio { get; set; }
        [Column("CountryOfOrigin")]
        [JsonProperty(PropertyName = "orig")]
        public string CountryOfOrigin { get; set; }
        [Column("BackgroundColor")]
        [JsonProperty(PropertyName = "bgrd")]
        public string BackgroundColor { get; set; }

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = BaseHash;

                for (int k = 0; k < properties.Length; ++k)
                {
                    var value = properties[k].GetValue(this);

                    // The hash starts at 17 and, for each property, multiplies by 31. It then adds
                    // the value's hash when there is one, so a null adds nothing. Unchecked
                    // arithmetic lets overflow wrap instead of throwing.
                    if (value == null) hash = hash * Multiplier;
                    else hash = hash * Multiplier +  value.GetHashCode();
                }

                return hash;
            }
        }
    }
}
