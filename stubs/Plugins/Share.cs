// Stand-in for the Plugin.Share package (not served here): the phone's share sheet, printed to the console.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static IShare Current { get; } = new ConsoleShare();

        private class ConsoleShare : IShare
        {
            public Task<bool> Share(ShareMessage message)
            {
                // The plugin opens the platform share sheet; this only prints the message and
                // always reports true.
                Console.WriteLine($"share: {message.Title} {message.Text} {message.Url}");
                return Task.FromResult(true);
            }
        }
    }
}

namespace Plugin.Share.Abstractions
{
    public interface IShare
    {
        Task<bool> Share(ShareMessage message);
    }

    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }
}
