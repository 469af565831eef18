// Stand-in for the Azure Mobile Apps client (package not served here): reads a whole table with one
// HTTP GET of {address}/tables/{table}, the answer a JSON array read with Newtonsoft.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Microsoft.WindowsAzure.MobileServices
{
    public interface IMobileServiceTable<T>
    {
        Task<IEnumerable<T>> ReadAsync();
    }

    public class MobileServiceClient : IDisposable
    {
        private readonly HttpClient http = new HttpClient();
        private readonly string address;
        private bool disposed;

        public MobileServiceClient(string mobileAppUri)
        {
            address = mobileAppUri.TrimEnd('/');
        }

        public IMobileServiceTable<T> GetTable<T>()
        {
            CheckDisposed();
            // The table is named by the type's JsonObject title, else by the type's name.
            var title = typeof(T).GetCustomAttribute<JsonObjectAttribute>()?.Title;
            return new Table<T>(this, string.IsNullOrEmpty(title) ? typeof(T).Name : title);
        }

        public void Dispose()
        {
            disposed = true;
            http.Dispose();
        }

        private void CheckDisposed()
        {
            if (disposed)
                throw new ObjectDisposedException(nameof(MobileServiceClient));
        }

        private class Table<T> : IMobileServiceTable<T>
        {
            private readonly MobileServiceClient client;
            private readonly string name;

            public Table(MobileServiceClient client, string name)
            {
                this.client = client;
                this.name = name;
            }

            public async Task<IEnumerable<T>> ReadAsync()
            {
                client.CheckDisposed();
                var json = await client.http.GetStringAsync(client.address + "/tables/" + Uri.EscapeDataString(name));
                return JsonConvert.DeserializeObject<List<T>>(json);
            }
        }
    }
}
