/*
 * Contract that turns a file name into a path in local storage.
 */
namespace WelriTro.X.Common.Interfaces
{   
    public interface IFileHelper
    {
        string GetLocalFilePath(string filename);
    }
}
