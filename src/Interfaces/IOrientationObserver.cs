/*
 * Contract for receiving orientation changes as a flag that is true for portrait.
 */
namespace WelriTro.X.Common.Interfaces
{
    public interface IOrientationObserver
    {
        void OrientationChangedHandler(bool isPortrait);
    }
}
