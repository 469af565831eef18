/*
 * Contract for switching a title bar on or off with one flag.
 */
namespace WelriTro.X.Common.Interfaces
{
    public interface ITitleBarService
    {
        void Toggle(bool onOrOff);
    }

}
