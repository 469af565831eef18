/*
 * Contract for a component that handles backward navigation and reports a boolean result.
 */
namespace WelriTro.X.Common.Interfaces
{
    public interface INavigationHandler
    {
        bool Backward();
    }
}
