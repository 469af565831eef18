/*
 * Contract for objects that have asynchronous setup and teardown steps.
 */
using System.Threading.Tasks;

namespace WelriTro.X.Common.Interfaces
{
    public interface IInitable
    {
        Task InitializeAsync();

        Task UninitializeAsync();
    }
}
