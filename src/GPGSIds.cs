/*
 * Constant identifiers for a Play Games event, leaderboard and achievement.
 */
using UnityEngine;

public static class GPGSIds
{
    public const string event_all_finish = "YOUR_EVENT_ID";
    public const string leaderboard = "YOUR_LEADERBOARD_ID"; // 排行事件
    public const string achievement = "YOUR_ACHIEVEMENT_ID";
}
