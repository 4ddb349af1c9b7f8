// Stand-in for the achievements service (sign-in and achievements screen): reports to the host.
using UnityEngine;

public static class AchievementService {
    public static void ShowAchievementsUI() {
        Engine.Report("achievements: shown");
    }
}
