/*
 * Contract for objects that expose a read-only Name string.
 */
namespace WelriTro.X.Common.Interfaces
{
    public interface INamed
    {
        string Name { get; }
    }
}
