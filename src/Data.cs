/*
 * Fetches channels from the remote mobile service at ApiAddress. The address is read once at
 * construction, so later changes to it do not affect an existing instance. GetChannels reads the
 * whole Channel table into a list, and Dispose releases the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using WelriTro.X.Common.Models;

namespace WelriTro.X.Common
{
    public class Data : IDisposable
    {
        private readonly MobileServiceClient client;
        public Data()
        {
            this.client = new MobileServiceClient(AppSettings.ApiAddress);
        }

        public async Task<List<Channel>> GetChannels()
        {
            return (await this.client.GetTable<Channel>().ReadAsync()).ToList();
        }

        public void Dispose()
        {
            if (this.client != null)
            {
                this.client.Dispose();
            }
        }
    }
}
