/*
 * Immutable description of a notification for the user. It holds a title, the message text, the
 * captions for two choices and an optional callback.
 */
using System;
using WelriTro.X.Common.Interfaces;
using WelriTro.X.Common.Helpers;

namespace WelriTro.X.Common.Models
{
    public class UserNotificationMessage
    {
        public string Title { get; private set; }
        public string Message { get; private set; }
        public string PrimaryText { get; private set; }
        public string SecondaryText { get; private set; }
        public Action<bool?> UserAction { get; private set; }

        /// <summary>
        /// The primary caption defaults to "OK", and the secondary caption and the callback default
        /// to null. The callback takes a nullable bool, whose meaning is set by the code that
        /// invokes it.
        /// </summary>
        public UserNotificationMessage(string title, string message, string primaryText = "OK", string secondaryText = null, Action<bool?> userAction = null)
        {
            Title = title;
            Message = message;
            PrimaryText = primaryText;
            SecondaryText = secondaryText;
            UserAction = userAction;
        }
    }
}
