// Stand-in for the DeviceOrientation Forms plugin's abstractions (package not served here): types only;
// the host implements IDeviceOrientation and sends the change messages.
namespace DeviceOrientation.Forms.Plugin.Abstractions
{
    public interface IDeviceOrientation
    {
        DeviceOrientations GetOrientation();
    }

    public enum DeviceOrientations
    {
        Undefined,
        Landscape,
        Portrait
    }

    public class DeviceOrientationChangeMessage
    {
        public const string MessageId = "DeviceOrientationChangeMessage";

        public DeviceOrientations Orientation { get; set; }
    }
}
