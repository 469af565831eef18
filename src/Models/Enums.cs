/*
 * Enumerations for license kinds and navigation modes. Unknown and Home are the default zero
 * values.
 */
namespace WelriTro.X.Common.Models
{
    public enum License
    {
        Unknown,
        Apache2_0,
        Commercial,
        DotNetLibrary,
        MicrosoftPublic,
        MIT,
        Proprietary
    }

    public enum NavMode
    {
        Home,
        Language,
        History,
        Favorite,
        Filtered
    }
}
