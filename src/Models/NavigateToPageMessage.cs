/*
 * Immutable request to navigate to the page of a given type, with or without animation.
 */
using System;

namespace WelriTro.X.Common.Models
{
    public class NavigateToPageMessage
    {
        public Type PageType { get; private set; }
        public bool Animated { get; private set; }

        public NavigateToPageMessage(Type pageType, bool animated)
        {
            PageType = pageType;
            Animated = animated;
        }
    }
}
