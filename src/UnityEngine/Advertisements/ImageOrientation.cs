/*
 * Two orientations; Landscape is 0, so it is the default value.
 */
namespace UnityEngine.Advertisements {
    public enum ImageOrientation {
        Landscape,
        Portrait
    }
}
