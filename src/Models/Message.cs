/*
 * String keys that name the message kinds. The value of UserNotification differs from its
 * identifier.
 */
namespace WelriTro.X.Common.Models
{
    public static class Message
    {
        public const string DbUpdated = nameof(DbUpdated);
        public const string UserNotification = "UserNotify";
        public const string NavigateToPage = nameof(NavigateToPage);
    }
}
