/*
 * Plain data record for a channel, serialized with Newtonsoft.Json; only Id carries an explicit
 * JSON name, "id", while the other properties keep the serializer's default naming.
 */
using Newtonsoft.Json;
using System;

namespace WelriTro.X.Common.Models {

    [JsonObject(Title = "PikaTV")]
    public class Channel {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }
        public Guid Guid { get; set; }
        public bool Active { get; set; }
        public string Image { get; set; }
        public string Background { get; set; }
        public string Name { get; set; }
        public string Homepage { get; set; }
        public string Language { get; set; }
        public string Server { get; set; }
        public string DeleteMe { get; set; }
    }
}
