/*
 * Lays out one slice of the spinner wheel. It stretches the fill image over the slice, sizes the
 * fill to one slice's share of the circle, and shows the reward's value, text color and icon,
 * looked up by rewardID. Spinner calls SetRotationForCount after all slices exist, since the count
 * sets each slice's size and angle.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinnerPart : MonoBehaviour
{
    public RawImage icon;
    public Text text;
    public RectTransform trans;
    public Image fill;
    public int rewardID;
    public void SetRotationForCount(int count, float optionSize, int id)
    {
        fill.rectTransform.SetParent(trans.parent, false);
        fill.rectTransform.anchorMax = new Vector2(1, 1);
        fill.rectTransform.anchorMin = new Vector2(0, 0);
        fill.rectTransform.SetParent(trans, true);
        fill.rectTransform.offsetMax = new Vector2(0, 0);
        fill.rectTransform.offsetMin = new Vector2(0, 0);
        fill.rectTransform.SetAsFirstSibling();
        // A hair under one slice, e.g. 6 slices give 0.16567, leaving a thin gap between
        // neighbours.
        fill.fillAmount = (1f / count) - 0.001f;

        text.text = Master.data.gameData.rewardTypes[rewardID].result().ToString();
        text.color = Master.data.gameData.rewardTypes[rewardID].textColor;
        icon.texture = GameResources.UIResources.RewardIcon(Master.data.gameData.rewardTypes[rewardID].iconName);
        RectTransform rec = icon.gameObject.GetComponent<RectTransform>();
        // Icons shrink only when the fill is under 0.03, which needs 33 or more slices; e.g. a
        // fill of 0.024 gives a factor of -0.2, narrowing the icon by a fifth of its width.
        rec.sizeDelta = new Vector2(rec.rect.width * Mathf.Clamp(-1f + (fill.fillAmount / 0.03f), -2.5f, 0), 0);
        rec.anchoredPosition += new Vector2(0, 0);
        fill.rectTransform.eulerAngles = new Vector3(0, 0, 180 / count);
        // Spinner places its divider line for this slice half a slice further round from this
        // angle.
        trans.eulerAngles = new Vector3(0, 0, 450 - (optionSize * id));
    }
}
