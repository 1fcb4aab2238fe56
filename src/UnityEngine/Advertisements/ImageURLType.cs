/*
 * Two URL kinds: Local is 0 and the default, Remote is 1.
 */
namespace UnityEngine.Advertisements {
    public enum ImageURLType {
        Local,
        Remote
    }
}
