/*
 * Lists image kinds; Preview is pinned to 1 rather than the default 0.
 */
namespace BackendLibrary.Backend.ModelFolder
{
    public enum ImageType
    {
        Preview = 1
    }
}
