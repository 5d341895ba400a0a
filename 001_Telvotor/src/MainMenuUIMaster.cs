/*
 * Main menu UI root: runs the base startup, then publishes itself as the static instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuUIMaster : UIMaster 
{
    public Master gameMaster;

    public static MainMenuUIMaster instance;

    public override void Start()
    {
        base.Start();
        instance = this;
    }

}
