/*
 * Internal contract for reading and setting a muted state.
 */
namespace WelriTro.X.Common.Interfaces
{
    interface IVolumeControl
    {
        bool IsMuted { get; set; }
    }
}
