/*
 * Registers itself as the static instance once the base controller's Start has run.
 */
using UnityEngine;

public class UIMainMenuViewController : UIViewController
{
    public static UIMainMenuViewController instance;

    public override void Start()
    {
        base.Start();
        instance = this;
    }
}
