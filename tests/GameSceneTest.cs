using System.Linq;
using UnityEngine;

// The reef as a new player finds it: the host's boot scene started against the server stand-in, the
// account made, the Game scene the host built loaded and the game started, the starter fish in the
// world. Jobs are tapped from there, on the screens the game opens.
public class GameSceneTest : GameTest
{
    protected UserData data { get { return Master.player.data; } }
    protected GameMaster game { get { return Master.game; } }
    protected GamePlay play { get { return GameMaster.gameplay; } }
    protected WorldManager world { get { return GamePlay.world; } }
    protected UIMasterGamePlay ui { get { return UIMasterGamePlay.instance; } }
    protected UIMessageBox box { get { return UIMessageBox.instance; } }
    protected UIGamePlayOther other { get { return UIGamePlayOther.instance; } }
    protected UIGameFishDetailsViewController details { get { return UIGameFishDetailsViewController.instance; } }
    protected float frame = 0.1f; // the frame Run(seconds) steps by

    protected GameSceneTest()
    {
        Host.BuildBootScene(StartServer().BaseAddress);
        RunUntil(() => GameMaster.gameStarted && world.fishes.All(f => f.hasGraphics) && !Master.instance.loadingScreen.enabled);
    }

    // The menu, opened from the HUD's menu button.
    protected UIMenuViewController Menu()
    {
        other.ShowMenu();
        return UIMenuViewController.instance;
    }

    protected GameFish Fish(int id)
    {
        return world.gameFishByID(id);
    }

    // The rush sale of a fish, from its details' sell button.
    protected void RushSell(UserData.FishData fish)
    {
        play.FollowFish(Fish(fish.id));
        details.SellFishMenu();
        UISellFishViewController.instance.OnClick(0);
        UISellFishViewController.instance.SellOnRush();
        Run(2);
    }

    // Runs frames of the fixture's frame length for the given time.
    protected void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += frame) StandIn.Step(frame);
    }
}
