/*
 * Shows one goal as a button with its level, title, reward text and either a check mark or an
 * action icon. Click passes GoalID to the challenges controller's CheckGoal, so SetGoalData must
 * run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class UIChallengeButton : MonoBehaviour
{
	public Text titleText;
	public Text levelText;
	public int GoalID;
	public GameObject checkMark;
	public Image achieveButtonIcon;

	public TextMeshProUGUI rewardText;
	
	public void SetGoalData(Goal goal, bool achived)
	{
		if(goal != null)
		{
			levelText.text = goal.level.ToString();
			titleText.text = goal.title;
			GoalID = goal.id;
			// Hides the check mark and reward text first. The achieved flag then decides which of
			// them is shown.
			AllToFalse();

			achieveButtonIcon.gameObject.SetActive(!achived); 
			checkMark.      SetActive(achived);

			// Achieved goals stay visible but cannot be clicked.
			GetComponent<Button>().interactable = !achived;

			if(!achived)
			{
				rewardText.gameObject.SetActive(true);

				rewardText.text = string.Empty;
				
				// Each non-zero reward adds its own sprite tag and coloured amount. For example,
				// xp 50 and pearls 10 give an XP entry followed by a pearl entry.
				if(goal.reward_xp != 0)
				{
					rewardText.text += string.Format(" <sprite=2><color=#F8398FFF>{0}</color> ",goal.reward_xp);
				}
				if(goal.reward_pearls != 0)
				{
					rewardText.text += string.Format(" <sprite=1><color=#ffffff>{0}</color> ",goal.reward_pearls);
				}
				if(goal.reward_hearts != 0)
				{
					rewardText.text += string.Format(" <sprite=0><color=#ff0000>{0}</color> ",goal.reward_hearts);
				}

				// Only click-type goals can show a white icon, and only once progress reaches 1.
				// If progress() throws, the button is disabled and the error logged.
				if (goal.type == Goal.Type.click)
				{
                    try
                    {
                        if (goal.progress() >= 1)
                        {
                            achieveButtonIcon.color = Color.white;
                        }
                        else
                        {
                            achieveButtonIcon.color = Color.grey;
                        }
                    }
                    catch(System.Exception e)
                    {
                        GetComponent<Button>().interactable = false;
                        Debugger.LogError(e, false);
                    }
				}
				else
					achieveButtonIcon.color = Color.gray;

			}
		}
		else
		{
			Debugger.LogError("Goal is null");
		}
	}

	void AllToFalse()
	{
		checkMark.      SetActive(false);
		rewardText.		gameObject.SetActive(false);
	
	}
	
	public void Click()
	{
		UIChallengesController.instance.CheckGoal(GoalID);
	}
}
