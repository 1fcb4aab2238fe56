/*
 * Three show outcomes numbered 0 to 2; the default value is Failed.
 */
namespace UnityEngine.Advertisements {
    public enum ShowResult {
        Failed,
        Skipped,
        Finished,
    }
}
