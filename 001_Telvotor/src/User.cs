using UnityEngine;

/// <summary>
/// A player whose saved data is loaded from JSON: the local Player or a snooped one.
/// </summary>
public class User
{
    public UserData data;

    public virtual void LoadUserDataFromText(string text)
    {
        data = JsonUtility.FromJson<UserData>(text);
        // The upload sends meta apart and leaves it null in the data.
        if (data.meta == null)
            data.meta = new UserData.UserMeta { level = data.level };
    }

    public void LoadUserDataFromMemory()
    {
        LoadUserDataFromText(ZPlayerPrefs.GetString("userdata"));
    }

    /// <summary>
    /// levels[level - 1].xp ends the current level, levels[level - 2].xp starts it (0 at level 1).
    /// </summary>
    public void RefreshLevelPrecentage()
    {
        int nextLevelXP = MasterData.game.levels[data.level - 1].xp;
        int currentLevelXP = data.level == 1 ? 0 : MasterData.game.levels[data.level - 2].xp;
        data.levelPrecentage = (data.experience - currentLevelXP) / (nextLevelXP - currentLevelXP);
    }
}
