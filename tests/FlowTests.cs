// The menu and the level flow, driven through the example's typed commands.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the menu and the level flow through typed commands; Game.Do asserts that each command
/// answered ok.
/// </summary>
public class FlowTests
{
    /// <summary>
    /// Looked up on every access, so it follows the LevelManager of a reloaded scene.
    /// </summary>
    static LevelManager Level => LevelManager.Instance;
    /// <summary>
    /// Reads the Text on the named object, preferring an active object of that name, as Game.Find
    /// does.
    /// </summary>
    static string Text(string name) => Game.Get<Text>(name).text;

    [Fact]
    public void Main_menu_shows_ads_and_each_button_does_its_job()
    {
        Game.Menu();
        // Opening the menu asks for a bottom banner and for interstitial 0.
        Assert.Contains("Ads: banner at BOTTOM", Game.Log);
        Assert.Contains("Ads: interstitial 0", Game.Log);
        Game.Do("click MoreFun");
        Assert.Contains("OpenURL: https://example.com/more-fun", Game.Log);
        Game.Do("click Privacy");
        Assert.Contains("OpenURL: https://example.com/privacy", Game.Log);
        Game.Do("click RemoveAds");
        // No purchase can complete here, so RemoveAds stays 0 after both Remove Ads and Restore.
        Assert.Contains("Purchase of product 0 was not completed", Game.Log);
        Assert.Equal(0, Preferences.Instance.RemoveAds);
        Game.Do("click Restore");
        Assert.Contains("No purchase was restored", Game.Log);
        Assert.Equal(0, Preferences.Instance.RemoveAds);
        Game.Do("click Leaderboard");
        Assert.Contains("Social: nobody is signed in, so no leaderboard is shown", Game.Log);
        Game.Do("click Exit");
        Assert.True(Engine.QuitRequested);
        Game.Do("click Play");
        // Scene 1 is the menu and scene 2 the game, as the Menu clicks in the later tests return
        // to 1.
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void Escape_on_Android_asks_to_exit_and_removed_ads_stay_hidden()
    {
        Game.Menu();
        // On the platform Game.Menu starts with, Escape opens the exit dialog, and its Yes quits.
        Game.Do("press Escape");
        Assert.True(Game.Active("ExitDialog"));
        Game.Do("click Yes");
        Assert.True(Engine.QuitRequested);

        Preferences.Instance.RemoveAds = 1;
        Application.platform = RuntimePlatform.WindowsPlayer;
        // Clearing the log and reloading scene 1 makes the menu start again under Windows and
        // RemoveAds 1. Only that start's ad requests are checked, and Escape must no longer open
        // the dialog.
        Game.Log.Clear();
        Engine.LoadNow(1);
        Game.Do("press Escape");
        Assert.False(Game.Active("ExitDialog"));
        Assert.DoesNotContain(Game.Log, l => l.StartsWith("Ads: banner at") || l.StartsWith("Ads: interstitial"));
    }

    [Fact]
    public void Level_starts_from_GameManager_at_its_spawn_point_and_the_intro_leads_to_the_instruction()
    {
        Game.Menu();
        // These are the same two settings Game.Play uses to start above level 1.
        GameManager.Instance.CurrentLevel = 2;
        GameManager.Instance.SessionStatus = 1;
        Game.Do("click Play");
        // Level 2 spawns the player at (200, 0, 0) and hides the level 1 objects and the timer,
        // which level 1 shows.
        Assert.Equal(new Vector3(200, 0, 0), Game.Find("Player").transform.position);
        Assert.True(Game.Active("Level2"));
        Assert.False(Game.Active("Level1"));
        Assert.False(Game.Active("Timer"));
        // The instruction is expected between 1 and 1.3 s after the start, once the intro has
        // ended.
        Game.Do("wait 1");
        Assert.False(Game.Active("InstructionPanel"));
        Game.Do("wait 0.3");
        Assert.True(Game.Active("InstructionPanel"));
        Assert.Equal("Transform, then destroy the tower and the gunner", Text("InstructionText"));
        // An open instruction holds game time at 0 until OK sets it back to 1.
        Assert.Equal(0, Time.timeScale);
        Assert.False(Game.Active("Cinematics"));
        Game.Do("click OK");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Game.Active("InstructionPanel"));
    }

    [Fact]
    public void Skip_ends_the_intro_and_a_timed_level_shows_its_timer()
    {
        Game.Menu();
        Game.Do("click Play");
        // Skip jumps straight to the instruction, with time already held at 0.
        Game.Do("click Skip");
        Assert.True(Game.Active("InstructionPanel"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(Game.Active("Level1"));
        Assert.True(Game.Active("Timer"));
        Assert.Equal("04:59", Text("TimerText"));
    }

    [Fact]
    public void Timer_counts_down_turns_red_from_15_seconds_and_loses_at_0()
    {
        Game.Play();
        // From 17 s, one second shows 00:16 in the normal colour. The next second shows 00:15,
        // which turns the text red and starts the count-down sound.
        Level.LevelTime = 17;
        Game.Do("wait 1");
        Assert.Equal("00:16", Text("TimerText"));
        Assert.NotEqual(Color.red, Game.Get<Text>("TimerText").color);
        Game.Do("wait 1");
        Assert.Equal("00:15", Text("TimerText"));
        Assert.Equal(Color.red, Game.Get<Text>("TimerText").color);
        Assert.True(Game.Active("CountDownSound"));
        Game.Do("wait 15");
        Assert.Equal("00:00", Text("TimerText"));
        Assert.Equal("Loose", GameManager.Instance.GameStatus);
        // The level-failed sound must be the last one-shot on the FX source.
        Assert.Same(Level.SFX_Elements.LevelFailedSFX, Game.Get<AudioSource>("FXAudio").lastOneShot);
        // The panel opens 2 s after the loss. By then the count-down sound is off, time is held at
        // 0 and interstitial 3 has been asked for.
        Game.Do("wait 2");
        Assert.True(Game.Active("LevelFailed"));
        Assert.False(Game.Active("CountDownSound"));
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Ads: interstitial 3", Game.Log);
    }

    [Fact]
    public void Last_level_ends_on_the_final_panel_and_reports_no_score_offline()
    {
        // Level 3 is the last level, and placing the truck on the airfield completes it within a
        // frame.
        Game.Play(3);
        Game.Find("Truck").transform.position = Game.Find("Airfield").transform.position;
        Game.Do("wait 0.1");
        Assert.Equal("Succssess", Text("Objectives"));
        Assert.Same(Level.SFX_Elements.LevelCompleteSFX, Game.Get<AudioSource>("FXAudio").lastOneShot);
        Game.Do("wait 2");
        // The last level opens the final panel instead of the usual one.
        Assert.True(Game.Active("FinalComplete"));
        Assert.False(Game.Active("LevelComplete"));
        Assert.Equal(0, Time.timeScale);
        // The stored level stays 1 here, while finishing level 1 stores 2.
        Assert.Equal(1, Preferences.Instance.Level);
        Assert.Contains("Ads: interstitial 4", Game.Log);
        Game.Do("click Score");
        // With nobody signed in, the score click must log no failure, and neither it nor
        // Leaderboard may raise an engine error.
        Assert.DoesNotContain("Update Score Fail", Game.Log);
        Game.Do("click Leaderboard");
        Assert.Contains("Social: nobody is signed in, so no leaderboard is shown", Game.Log);
        Assert.Empty(Engine.Errors);
        Game.Do("click Menu");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void Pause_freezes_and_resume_frees_time()
    {
        Game.Play();
        // Pause holds time at 0, pauses audio, hides the minimap and asks for interstitial 2.
        Game.Do("click Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.True(AudioListener.pause);
        Assert.False(Game.Active("MiniMapHolder"));
        Assert.Contains("Ads: interstitial 2", Game.Log);
        string shown = Text("TimerText");
        // With time held at 0, two seconds leave the timer text unchanged.
        Game.Do("wait 2");
        Assert.Equal(shown, Text("TimerText"));
        Game.Do("click Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.True(Game.Active("MiniMapHolder"));
    }

    [Fact]
    public void After_a_loss_retry_reloads_the_level_and_menu_goes_back()
    {
        Game.Play();
        Game.Get<Health>("Player").TakeDamage(100);
        Game.Do("wait 2.1");
        // Counting scene loads shows that Retry reloads the game scene exactly once.
        int loads = Engine.SceneLoads;
        Game.Do("click Retry");
        Assert.Equal(loads + 1, Engine.SceneLoads);
        Assert.Equal(2, Application.loadedLevel);
        Assert.False(Game.Active("LevelFailed"));
        Assert.True(Game.Active("Level1"));
        // The reloaded level starts with its intro again, so Skip and OK are needed as in
        // Game.Play.
        Game.Do("click Skip");
        Game.Do("click OK");
        Game.Get<Health>("Player").TakeDamage(100);
        Game.Do("wait 2.1");
        Game.Do("click Menu");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void Revive_by_rewarded_video_gives_120_counted_seconds_and_full_health()
    {
        Game.Play();
        var health = Game.Get<Health>("Player");
        health.TakeDamage(100);
        Game.Do("wait 2.1");
        // This is the time left at the moment of failure, which the Revive click adds to.
        float left = Level.LevelTime;
        Game.Do("click Revive");
        Assert.Equal(left + 119, Level.LevelTime);   // 120 added, and the restarted countdown ticks at once
        Assert.False(Game.Active("LevelFailed"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(100, health.CurrentHealth);
        Assert.False(health.isDead);
        Assert.Equal(string.Empty, GameManager.Instance.GameStatus);
        Game.Do("wait 1");
        // One second later the counter reads left + 118, shown as mm:ss; for left = 10 that is 128
        // s, "02:08".
        Assert.Equal(string.Format("{0:00}:{1:00}", (int)(left + 118) / 60, (int)(left + 118) % 60), Text("TimerText"));
        // From 2 s, the 4.5 s wait covers the count-down to 0 and the 2 s panel delay, so a
        // revived level can still fail.
        Level.LevelTime = 2;
        Game.Do("wait 4.5");
        Assert.True(Game.Active("LevelFailed"));
        Game.Do("click Menu");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void Transform_waits_for_its_cooldown_swaps_controllers_and_completes_the_objective()
    {
        Game.Play(2);
        var character = Character.Instance;
        // Before its cooldown has run out, T leaves the truck in control.
        Game.Do("press T");
        Assert.Equal("Truck", character.currentController.name);
        // Three seconds is past the cooldown. The change then shows the demo object, hides the
        // truck and plays the transforming sound.
        Game.Do("wait 3");
        Game.Do("press T");
        Assert.True(Game.Active("DemoTransformation"));
        Assert.False(Game.Active("Truck"));
        Assert.True(Game.Get<AudioSource>("TransformingSound").isPlaying);
        // After the 1.5 s transformation, the robot, its UI and a Normal camera aimed at the robot
        // take over, and Objectives reads 2.
        Game.Do("wait 1.5");
        Assert.Equal("Robot", character.currentController.name);
        Assert.True(Game.Active("Robot"));
        Assert.False(Game.Active("DemoTransformation"));
        Assert.True(Game.Active("RobotUI"));
        Assert.False(Game.Active("TruckUI"));
        Assert.Equal("Normal", CameraManager.singelton.curState.id);
        Assert.Same(Game.Find("Robot").transform, CameraManager.singelton.target);
        Assert.Equal("Succssess", Text("Objectives"));
        Assert.Equal(2, Level.Objectives);

        // Right after a change the cooldown runs again, so the button does nothing.
        Game.Do("click Transform");
        Assert.False(Game.Active("DemoTransformation"));
        // A dead character can't transform even after the cooldown. Once alive again, T turns it
        // back into the truck with the Truck camera state.
        character.myHealth.isDead = true;
        Game.Do("wait 3");
        Game.Do("press T");
        Assert.Equal("Robot", character.currentController.name);
        character.myHealth.isDead = false;
        Game.Do("press T");
        Game.Do("wait 1.5");
        Assert.True(Game.Active("Truck"));
        Assert.Equal("Truck", CameraManager.singelton.curState.id);
    }

    [Fact]
    public void Detaching_the_trailer_frees_it_and_prompts_to_hook_it_back()
    {
        Game.Play();
        Game.Find("Truck").transform.position = new Vector3(0, 0, 36);   // at the depot: the location text ends
        Game.Do("wait 0.1");
        // Closes the instruction that reaching the depot opened.
        Game.Do("click OK");
        Game.Do("press C");
        var hook = Game.Get<Hook>("Hook");
        Assert.False(hook.attatched);
        Assert.Null(hook.trailerJoint.connectedBody);
        // A detached trailer keeps only its X rotation frozen.
        Assert.Equal(RigidbodyConstraints.FreezeRotationX, Game.Get<Rigidbody>("Trailer").constraints);
        Assert.Equal("Attach The Truck Back To The Trailer", Text("Progress"));
        // When the trailer is hooked back directly, the prompt clears on the next frame.
        hook.Attatch();
        Game.Do("wait 0.1");
        Assert.Equal(string.Empty, Text("Progress"));
    }

    [Fact]
    public void Quest_objectives_run_in_order_each_with_its_instruction()
    {
        Game.Play();
        // The first objective shows the 40 M still to go.
        Assert.Equal("Get to Location\n  Distance \n40 M", Text("Progress"));
        Game.Do("press C");   // not the current objective yet: nothing is counted
        // Hooking the trailer back undoes the early detach before the depot is reached.
        Game.Get<Hook>("Hook").Attatch();
        var truck = Game.Find("Truck");
        truck.transform.position = new Vector3(0, 0, 36);
        Game.Do("wait 0.1");
        Assert.Equal("Press C or Detach to leave the trailer", Text("InstructionText"));
        Assert.Equal("Detach the trailer", Text("Objectives"));
        Assert.Equal(0, Time.timeScale);
        Game.Do("click OK");
        Game.Do("click Detach");
        Assert.Equal("Reverse into the trailer to hook it again", Text("InstructionText"));
        Game.Do("click OK");
        Game.Get<Hook>("Hook").Attatch();
        Game.Do("wait 0.1");
        Assert.Equal("Drive the trailer to the pump and wait while the oil is pumped", Text("InstructionText"));
        Assert.Equal("Deliver the oil", Text("Objectives"));
        // Delivering the oil comes next, with one objective counted.
        Assert.Equal(1, Level.Objectives);
        Game.Do("click OK");
        Game.Do("wait 5.5");
        Assert.False(Game.Active("GoToDepot"));   // a done objective hides itself after 5 s
    }
}
