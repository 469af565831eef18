/*
 * Downloads the channel list as JSON from the configured channels address, tagged with the current
 * guid, and deserializes it into TvChannel objects.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WelriTro.Common.Models;
using WelriTro.X.Common.Interfaces;

namespace WelriTro.X.Common.Service
{
    class ChannelsService : IChannelsService
	{
		public async Task<List<TvChannel>> GetChannels()
		{
			using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient { BaseAddress = new Uri(AppSettings.ChannelsAddress) })
			{
				try
				{
					string jsonText = await client.GetStringAsync(string.Format("api/app/All?ac={0}", Guids.GetCurrentGuid().ToString()));

					return await Task.Run(() => JsonConvert.DeserializeObject<List<TvChannel>>(jsonText));
				}
				catch (Exception)
				{
					// Any network or parse failure returns an empty list, so callers see no
					// channels instead of an exception.
					return new List<TvChannel>();
				}
			}
		}
    }
}
