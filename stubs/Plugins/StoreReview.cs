// Stand-in for the Plugin.StoreReview package (not served here): the store's review page, printed to the
// console.
using System;
using Plugin.StoreReview.Abstractions;

namespace Plugin.StoreReview
{
    public static class CrossStoreReview
    {
        public static IStoreReview Current { get; } = new ConsoleStoreReview();

        private class ConsoleStoreReview : IStoreReview
        {
            public void OpenStoreReviewPage(string appId)
            {
                Console.WriteLine($"store review: {appId}");
            }
        }
    }
}

namespace Plugin.StoreReview.Abstractions
{
    public interface IStoreReview
    {
        void OpenStoreReviewPage(string appId);
    }
}
