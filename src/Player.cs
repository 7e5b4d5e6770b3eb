using UnityEngine;

/// <summary>
/// The hero on the level grid. While it is the world's hero, its frame also runs the stage rules.
/// </summary>
public class Player : SceneObject
{
    public void PlayerPush()
    {
        PlayAction(Actions.push, 0.3f);
    }

    protected override void Update()
    {
        base.Update();
        if (BuildWorld.GetInstence().GetPlayer() == this)
        {
            Game.GetInstence().Tick(Time.deltaTime);
        }
    }
}
