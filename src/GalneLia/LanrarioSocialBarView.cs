namespace GalneLia
{
    /// <summary>
    /// Values start at 1, so default(LanrarioSocialBarView), which is 0, names no view.
    /// </summary>
    public enum LanrarioSocialBarView
    {
        CURRENT_VIEW = 1,
        ACTIVITIES = 2,
        CHAT = 3,
        LEADERBOARD = 4,
        ACHIEVEMENTS = 5,
        NOTIFICATIONS = 6,
        PROFILE = 7,
    }
}
