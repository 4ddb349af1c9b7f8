/*
 * Opens the achievements screen through AchievementService when OpenAchievements is called.
 */
using UnityEngine;

public class AchievementManager : MonoBehaviour {
    public void OpenAchievements () {
        AchievementService.ShowAchievementsUI();
    }
}
