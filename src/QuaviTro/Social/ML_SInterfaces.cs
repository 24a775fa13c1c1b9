/*
 * Leaderboard request scopes and a failure callback delegate receiving a reason string.
 */
namespace QuaviTro.Social
{
    public enum ML_LeaderboardRequestType
    {
        Global,
        GlobalAroundUser,
        Friends
    }

    public delegate void ML_FailureCallback(string reason);
}
