/*
 * Keeps the list of goals the player can currently reach and rechecks them whenever player data,
 * the spinner, the shop, fish sales or breeding raise events. Init builds the list and subscribes,
 * and Dealloc undoes those subscriptions, so the two calls pair up. Each handler maps its event to
 * a Goal.Events value for CheckAutoGoals, which collects finished goals through CollectGoal,
 * rebuilds the list and raises OnGoalCollected and OnGoalChanged.
 */
using System;
using System.Collections.Generic;

public class GoalsController
{
    public static bool processing;

    /// <summary>
    /// Filled by RefreshAvailabeGoals with goals at or below the player's level whose ids are not
    /// yet achieved.
    /// </summary>
    List<Goal> _availableGoals = new List<Goal>();

    /// <summary>
    /// Number of goals collected since CheckAutoGoals last reset it; CollectGoal increments it.
    /// </summary>
    public int collected;

    public Goal[] availableGoals {
        get { 
            // Reading this property also removes goals above the player's meta level from the
            // backing list; i-- re-checks the index that shifted down after RemoveAt.
            for (int i = 0; i < _availableGoals.Count; i++){
                if (_availableGoals[i].level > Master.player.data.meta.level)
                {
                    _availableGoals.RemoveAt(i);
                    i--;
                }
            }
            return _availableGoals.ToArray();
        }
    }

    public static event GoalCollected OnGoalCollected;
    public static event GoalChanged OnGoalChanged;

    void Data_OnExperienceChanged()
    {
        CheckAutoGoals(Goal.Events.none);
    }

    void Data_OnPearlsCountUpdated(int count = 0)
    {
        // A negative count is treated as pearls spent; any other value triggers a general check.
        if (count < 0)
        {
            CheckAutoGoals(Goal.Events.Event_pearl_spent);
        }
        else
        {
            CheckAutoGoals(Goal.Events.none);
        }
    }


    void Data_OnHeartsCountUpdated(int count = 0)
    {
        if (count < 0)
        {
            CheckAutoGoals(Goal.Events.Event_hearts_spent);
        }
        else
        {
            CheckAutoGoals(Goal.Events.none);
        }
    }

    void Spinner_OnSpinned()
    {
        // Runs two passes: one for eventic reward goals, then one general pass.
        CheckAutoGoals(Goal.Events.Event_reward);
        CheckAutoGoals(Goal.Events.none);
        UnityEngine.Debug.Log("Spinned");
    }

    void GameShop_OnShopEvent(GameShop.ShopEvents shopEvent)
    {
        // Shop events with no mapping below trigger no check at all.
        if (shopEvent == GameShop.ShopEvents.ReefExpand)
        { CheckAutoGoals(Goal.Events.Event_reef_expand); return;  }
        if (shopEvent == GameShop.ShopEvents.ReefLevelUp)
        { CheckAutoGoals(Goal.Events.Event_speed_growth); return;  }
        if (shopEvent == GameShop.ShopEvents.BuyFishLocally)
        { CheckAutoGoals(Goal.Events.Event_fish_bought); return;  }

        if (shopEvent == GameShop.ShopEvents.BreedSpeedUp)
        { CheckAutoGoals(Goal.Events.Event_speed_breed); return;  }

        if (shopEvent == GameShop.ShopEvents.FishFeeded)
        { CheckAutoGoals(Goal.Events.Event_reef_feed); return;  }
    }

    void GameMaster_OnFishSold()
    {
        CheckAutoGoals(Goal.Events.Event_fish_sold);
    }

    void GameFish_OnFishBreeded()
    {
        CheckAutoGoals(Goal.Events.Event_fish_breed);
    }

    void Data_OnMetaChanged()
    {
        CheckAutoGoals(Goal.Events.none);
    }

    public void Init()
    {
        RefreshAvailabeGoals();
        Master.player.data.OnExperienceChanged += Data_OnExperienceChanged;
        Master.player.data.OnPearlsCountUpdated += Data_OnPearlsCountUpdated;
        Master.player.data.OnHeartsCountUpdated += Data_OnHeartsCountUpdated;
        Spinner.OnSpinned += Spinner_OnSpinned;
        GameShop.OnShopEvent += GameShop_OnShopEvent;
        GameMaster.OnFishSold += GameMaster_OnFishSold;
        GameFish.OnFishBreeded += GameFish_OnFishBreeded;
        Master.player.data.OnMetaChanged += Data_OnMetaChanged;
    }


    public void Dealloc()
    {
        Master.player.data.OnExperienceChanged -= Data_OnExperienceChanged;
        Master.player.data.OnPearlsCountUpdated -= Data_OnPearlsCountUpdated;
        Master.player.data.OnHeartsCountUpdated -= Data_OnHeartsCountUpdated;
        Spinner.OnSpinned -= Spinner_OnSpinned;
        GameShop.OnShopEvent -= GameShop_OnShopEvent;
        GameMaster.OnFishSold -= GameMaster_OnFishSold;
        GameFish.OnFishBreeded -= GameFish_OnFishBreeded;
        Master.player.data.OnMetaChanged -= Data_OnMetaChanged;
        // Clearing the static events drops every subscriber, not only those added through this
        // controller.
        OnGoalChanged = null;
        OnGoalCollected = null;
    }

    public void RefreshAvailabeGoals()
    {
        bool go = true;

        int i = 0;

        _availableGoals.Clear();

        // The loop walks the whole goals array; goals above the player's level are passed over.
        while (go && i < Master.data.gameData.goals.Length)
        {
            if(Master.data.gameData.goals[i].level > Master.player.data.level)
            {
                go = true;
            }                
            else if(Master.player.data.achievedGoalsID != null && !Master.player.data.achievedGoalsID.Contains(Master.data.gameData.goals[i].id) && !_availableGoals.Contains(Master.data.gameData.goals[i]))
            {
                // A goal is added only when achievedGoalsID exists and lacks its id, so while that
                // list is null nothing is added.
                _availableGoals.Add(Master.data.gameData.goals[i]);
            }

            i++;
        }
    }

    public void CheckAutoGoals(Goal.Events eventName = Goal.Events.none) // Auto
    {
        // Reset so that collected counts only goals from this pass.
        collected = 0;

        string name = eventName.ToString();
        UnityEngine.Dev.Log("EVENT" + name);

        for (int i = 0; i < _availableGoals.Count; i++)
        {
            Goal goal = _availableGoals[i];

            if (goal != null && !goal.collected)
            {
                if ((goal.type == Goal.Type.auto))
                {
                    // remove is false so the list is not changed while this loop iterates it;
                    // collected goals are removed after the loop.
                    if (CollectGoal(goal, false))
                    {
                        UnityEngine.Debug.Log("Achieved" + goal.targetName);
                        UIMessageBox.instance.GoalReward(goal, null);
                    }
                }
                else if ((goal.type == Goal.Type.eventic) && (goal.targetName == name))
                {
                    UnityEngine.Debug.Log("takie buty");
                    if (CollectGoal(goal, false))
                    {

                        UIMessageBox.instance.GoalReward(goal, null);
                    }
                }
            }
        }
        if (collected > 0)
        {
            // Flagged goals are dropped, then RefreshAvailabeGoals rebuilds the list, leaving them
            // out because TryAchieveGoal recorded their ids.
            _availableGoals.RemoveAll(goal => goal.collected == true);
            RefreshAvailabeGoals();

            if (OnGoalCollected != null)
                OnGoalCollected();
        }

        if (OnGoalChanged != null)
            OnGoalChanged();
    }

    public bool CollectGoal(Goal goal, bool remove = true)
    {
        if (goal == null) return false;

        // TryAchieveGoal grants the rewards and records the id; it returns false below full
        // progress or for an already achieved id.
        if (goal.TryAchieveGoal())
        {
            collected++;

            // With remove true the goal leaves the list at once and the list is rebuilt;
            // CheckAutoGoals passes false and removes afterwards.
            if (remove)
            {
                _availableGoals.Remove(goal);
                RefreshAvailabeGoals();
            }

            goal.collected = true;

            // Particles appear at the gameplay view's position only for positive reward amounts,
            // taken from this goal's own reward fields.
            if (goal.reward_hearts > 0)
                UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.heartsParticle, goal.reward_hearts, UIGamePlayViewController.instance.rectTransform.position);

            if (goal.reward_pearls > 0)
                UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.pearlsParticle, goal.reward_pearls, UIGamePlayViewController.instance.rectTransform.position);

            if (goal.reward_xp > 0)
                UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.pearlsXP, goal.reward_xp, UIGamePlayViewController.instance.rectTransform.position);

            return true;
        }

        return false;
    }

    public delegate void GoalChanged();

    public delegate void GoalCollected();
}
