/*
 * A goal read from game data whose progress is a player stat divided by targetValue;
 * TryAchieveGoal grants the rewards once per goal id and records that id in the player's achieved
 * list.
 */
using System;

[Serializable]
public class Goal
{
    public int id;
    public int level;
    public int reward_hearts;
    public int reward_pearls;
    public int reward_xp;
    public int targetValue;
    public string title;
    public string icon;
    public string targetName;

    public Type type;

    /// <summary>
    /// Set by GoalsController.CollectGoal after a successful collect; CheckAutoGoals skips goals
    /// with this flag and then removes them.
    /// </summary>
    [NonSerialized]
    public bool collected;

    //FUNCTIONS

    public float progress()
    {
        // Example: a stat of 3 with targetValue 4 gives 0.75, not yet reached; a stat of 5 gives
        // 1.25, which counts as complete.
        float value = Master.player.data.stats.StatByName(targetName);

        UnityEngine.Debug.Log("Goal " + targetName +" Value" + value);
        // A zero target counts as complete at once and also avoids dividing by zero.
        if (targetValue == 0)
            return 1;

        return value / targetValue;
    }

    public bool TryAchieveGoal()
    {
        if (progress() >= 1)
        {
            if (Master.player.data.achievedGoalsID == null)
            {
                Master.player.data.achievedGoalsID = new System.Collections.Generic.List<int>();
            }

            // The Contains check keeps a goal from paying twice; sorting keeps the id list
            // ordered.
            if (!Master.player.data.achievedGoalsID.Contains(id))
            {
                Master.player.data.achievedGoalsID.Add(id);
                Master.player.data.achievedGoalsID.Sort();
                // Rewards are read from MasterData.game.goals at index id, not from this
                // instance's fields, and each grant is reported to GameAnalytics as a source under
                // "goals".
                Master.player.data.heartsCount += MasterData.game.goals[id].reward_hearts;
                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "hearts", MasterData.game.goals[id].reward_hearts, "goals", id.ToString());
                Master.player.data.experience += MasterData.game.goals[id].reward_xp;
                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "xp", MasterData.game.goals[id].reward_xp, "goals", id.ToString());
                Master.player.data.pearlsCount += MasterData.game.goals[id].reward_pearls;
                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "pearls", MasterData.game.goals[id].reward_pearls, "goals", id.ToString());
                return true;
            }
            return false;
        }
        else
            return false;
    }

    //DATA
    public enum Events
    {
        none,
        Event_pearl_spent,
        Event_hearts_spent,
        Event_reward,
        Event_speed,
        Event_speed_breed,
        Event_speed_growth,
        Event_fish_bought,
        Event_fish_sold,
        Event_fish_stored,
        Event_fish_breed,
        Event_fish_born,
        Event_reef_expand,
        Event_reef_feed
    }

    /// <summary>
    /// CheckAutoGoals tries auto goals on every event and eventic goals only when targetName equals
    /// the Events name it was given.
    /// </summary>
    public enum Type
    {
        click,
        auto,
        eventic
    }
}
