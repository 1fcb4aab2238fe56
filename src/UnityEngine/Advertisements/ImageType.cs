/*
 * Four image kinds numbered 0 to 3; Frame is the default value.
 */
namespace UnityEngine.Advertisements {
    public enum ImageType {
        Frame,
        Base,
        Close,
        CloseActiveArea
    }
}
