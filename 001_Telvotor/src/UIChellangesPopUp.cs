/*
 * Pop-up that pages through GameMaster.goals.availableGoals one goal at a time and lets the player
 * collect the goal shown. goals reads that array on every access, so its length can change as
 * goals are collected. Start opens the pop-up when goals exist and closes it otherwise. Awake
 * subscribes to the goal-collected and goal-changed events, and OnDestroy removes both handlers.
 * currentGoalIndex and showed are the shared state: Open resets the index to 0, Next and Prev wrap
 * it, and the event handlers refresh the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UIChellangesPopUp : UIViewController
{
	public Text description;
	public TextMeshProUGUI rewardAmmountText;
	public Text levelText;
	
	public Button prevButton;
	public Button nextButton;
	public Button collectButton;

	public GameObject goalsAvailable;
	public GameObject noGoalsAvailable;


	public Goal[] goals
	{
		get
		{
			return GameMaster.goals.availableGoals;
		}
	}

	int currentGoalIndex = 0;
	bool showed = false;

	public static UIChellangesPopUp instance;

	TweenTypes inAnimation;
	public override void Start ()
	{
		base.Start ();
		if(GameMaster.goals.availableGoals.Length > 0)
			Open ();
		else
			Close ();
	}
	
	void Awake ()
	{
		instance = this;

		GoalsController.OnGoalCollected += GoalsController_OnGoalCollected;
		GoalsController.OnGoalChanged += GoalsController_OnGoalChanged;
	}

	void OnDestroy ()
	{
		GoalsController.OnGoalCollected -= GoalsController_OnGoalCollected;
		GoalsController.OnGoalChanged -= GoalsController_OnGoalChanged;
	}
	


	
	#region Buttons
	public void Next ()
	{
		// Wraps forward: with 3 goals, index 2 becomes 0. With no goals the index becomes 0 and
		// the else branch closes the pop-up.
		currentGoalIndex = currentGoalIndex +1 < goals.Length ? currentGoalIndex + 1 : 0;
			
		if(currentGoalIndex < goals.Length)
		{
			SetupGoal(goals[currentGoalIndex]);
		}
		else
		{
			Close ();
		}
	}
	public void Prev ()
	{
		// Wraps backward: index 0 moves to the last goal, so with 3 goals it becomes 2.
		currentGoalIndex = currentGoalIndex -1 >= 0 ? currentGoalIndex - 1 : goals.Length - 1;

		SetupGoal(goals[currentGoalIndex]);
	}

	public void Collect ()
	{
		Goal goal = goals[currentGoalIndex];

		if(goal != null)
		{
			if(goal.type == Goal.Type.click)
			{
				// A successful collect plays the achieved sound and moves on. A refusal plays the
				// deny sound and shows the goal's progress.
				if (GameMaster.goals.CollectGoal (goal))
				{
					Audio.instance.PlayClip(GameResources.SoundsResources.goalAchievedSound);

					if(goals.Length >= 1)
					{
						Next();
					}
					else
					{
						Close();
					}
				}
				else
				{
					Audio.instance.PlayClip(GameResources.SoundsResources.shopDenySound);

					string description = string.Empty;

					if(goal.targetValue > 0)
					{
						// Shows the title with current and target values. A stat of 3 against a
						// target of 5 gives "title\n(3/5)".
						description = string.Format("{0}\n({1}/{2})",goal.title,Master.player.data.stats.StatByName(goal.targetName).ToString(),goal.targetValue.ToString());
					}
					else
					{ 
						description = goal.title;
					}
					UIMessageBox.instance.Ok (new UIMessageBox.Details (GameDictionary.GetText("message_box_goal_not_completed"), null, 0, false), null,description);
					
				}
			}

			else
			{
				// Non-click goals cannot be collected from here, so this branch always denies and
				// shows progress.
				Audio.instance.PlayClip(GameResources.SoundsResources.shopDenySound);

				string description = string.Empty;
				
				if(goal.targetValue > 0)
				{
					description = string.Format("{0}\n({1}/{2})",goal.title,Master.player.data.stats.StatByName(goal.targetName).ToString(),goal.targetValue.ToString());
				}
				else
				{ 
					description = goal.title;
				}
				UIMessageBox.instance.Ok (new UIMessageBox.Details (GameDictionary.GetText("message_box_goal_not_completed"), null, 0, false), null, description);
			}
		}
	}
	#endregion
	void GoalsController_OnGoalCollected ()
	{
		// After a collect with goals left, resetting to 0 and then calling Next lands on index 1,
		// or on 0 when only one goal remains.
		CheckAmmount(goals.Length); 

		if(showed && goals.Length > 0)
		{
			currentGoalIndex = 0;
			Next();
		}
		else if(goals.Length == 0)
		{
			Close();
		}
	}
	void GoalsController_OnGoalChanged ()
	{



		// Updates the collect button only when the current index is still inside the changed
		// array.
		if (goals.Length > currentGoalIndex)
		{
			if(goals[currentGoalIndex].type == Goal.Type.click)
			{
				collectButton.gameObject.SetActive(true);
				collectButton.image.color = goals[currentGoalIndex].progress() >= 1 ? Color.white : Color.grey;
			}
		}
		else
			Debugger.LogError("GOAL : Out of index");
	}


	private void CheckAmmount(int ammount)
	{
		// Collect needs at least one goal. Prev and Next need at least two.
		collectButton.interactable = ammount > 0;
		prevButton.	interactable = ammount > 1;
		nextButton.	interactable = ammount > 1;

		collectButton.	image.color = ammount > 0 ? Color.white : Color.gray;
		prevButton.		image.color = ammount > 1 ? Color.white : Color.gray;
		nextButton.		image.color = ammount > 1 ? Color.white : Color.gray;

		if(noGoalsAvailable != null)
		{
			noGoalsAvailable.SetActive(ammount == 0);
		}
		if(goalsAvailable != null)
		{
			goalsAvailable.SetActive(ammount != 0);
		}
	}

	#region Public Methods

	public void Open ()
	{
		// Opens only when not already showing and goals exist. Otherwise it switches to the menu
		// and shows the full challenges screen.
		if (!showed && goals.Length > 0)
		{
			currentGoalIndex = 0;
			

			showed = true;
			Animate(TweenTypes.leftIN,1.5f,false);

			Show ();

			if(goals.Length > 0)
			{
				SetupGoal(goals[currentGoalIndex]);
			}
			else
			{
				Close();
			}
		}
		else
		{
			UIGamePlayViewController.instance.GoToMenu();
			UIChallengesController.instance.AlphaAnimationShow();
		}
				
	}
	public void Close ()
	{
		showed = false;
		Animate(TweenTypes.leftOUT,1.5f,false);
	}
	#endregion
	#region Private Methods

	void SetupGoal (Goal goal)
	{
		if(goal.type == Goal.Type.click)
		{
			collectButton.image.color = goal.progress() >= 1 ? Color.white : Color.grey;
		}
		else
		{
			collectButton.image.color = Color.grey;
		}
		levelText.text = goal.level.ToString();
		description.text = goal.title;

		// Only the first non-zero reward is shown, in the order xp, pearls, hearts. If all three
		// are zero, the reward text from the previous goal stays.
		if(goal.reward_xp != 0)
		{
			SetUpReward(2, goal.reward_xp, new Color(1f, 0.2f, 0.572f));
		}
		else if(goal.reward_pearls != 0)
		{
			SetUpReward(1, goal.reward_pearls, Color.white);
		}
		else if(goal.reward_hearts != 0)
		{
			SetUpReward(0, goal.reward_hearts, Color.red);
		}
	}

	void SetUpReward (int icon_id, int ammount, Color color)
	{
		// Sprite 2 is XP, 1 is pearls and 0 is hearts, the same indices UIChallengeButton uses.
		rewardAmmountText.text = string.Format("+<sprite={0}>{1}", icon_id, ammount);
		rewardAmmountText.color =  color;
	}

	#endregion
}
