/*
 * Contract for fetching the list of TV channels asynchronously.
 */
using System.Collections.Generic;
using WelriTro.Common.Models;
using System.Threading.Tasks;

namespace WelriTro.X.Common.Interfaces
{
    public interface IChannelsService
    {
        Task<List<TvChannel>> GetChannels();
    }
}
