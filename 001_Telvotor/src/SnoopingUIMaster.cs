/*
 * UI root for snooping mode. It registers itself as a static instance and builds view controllers
 * from prefabs under the Resources "UI/" folder, parenting each one under itself.
 */
using UnityEngine;
using TMPro;

public class SnoopingUIMaster : UIMaster
{
    public static SnoopingUIMaster instance;



    void Start()
    {
        instance = this;
    }

    void Update()
    {

    }

    /// <summary>
    /// Instantiates the named prefab. If it carries a UIViewController, the method stretches it to
    /// fill this root at unit scale, links it back here and marks it as loaded from memory. Needs
    /// Start to have set instance first. Otherwise it logs an error and returns null.
    /// </summary>
    public static UIViewController LoadViewController(string name, bool show = false, bool moveToFront = false)
    {

        var myPrefab = Resources.Load("UI/" + name, typeof(GameObject)) as GameObject;
        UIViewController result = GameObject.Instantiate(myPrefab).GetComponent<UIViewController>();

        if (result != null)
        {
            result.gameObject.transform.SetParent(SnoopingUIMaster.instance.transform);
            result.gameObject.transform.localScale = Vector3.one;
            // Zero offsets on both corners make the RectTransform exactly match its anchors inside
            // the parent.
            result.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            result.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;


            result.gameObject.GetComponent<UIViewController>().master = SnoopingUIMaster.instance;
            result.gameObject.GetComponent<UIViewController>().loadedFromMemory = true;

            if (show)
                result.gameObject.GetComponent<UIViewController>().AlphaAnimationShow();

        }
        else
            Master.LogError("Can't load viewcontroller");


        return result;



    }


}
