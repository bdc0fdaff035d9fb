// The game's classes as the engine calls them, mostly inside the example's game scene.
using System.Collections.Generic;
using FENRARA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ClassTests
{
    [Fact]
    public void Health_takes_damage_dies_once_and_hands_death_to_the_killable_below_it()
    {
        Game.Play();
        var health = Game.Get<Health>("Player");
        // Health is expected to start at 100, so 30 damage leaves 70 and the next 80 takes it to
        // −10, below zero, which kills.
        health.TakeDamage(30);
        Assert.Equal(70, health.CurrentHealth);
        health.TakeDamage(80);
        Assert.True(health.isDead);
        Assert.Equal("Loose", GameManager.Instance.GameStatus);   // the truck's Hook is the killable
        // A hit after death must change nothing: the health stays at −10 rather than dropping to
        // −60.
        health.TakeDamage(50);
        Assert.Equal(-10, health.CurrentHealth);
        // The failure panel appears only after a delay, so the wait runs just past 2 s.
        Game.Do("wait 2.1");
        Assert.True(Game.Active("LevelFailed"));
    }

    [Fact]
    public void Camera_rig_switches_states_keeps_pitch_within_limits_and_can_be_held()
    {
        Game.Play();
        var rig = CameraManager.singelton;
        var cam = rig.cameraTrans.GetComponent<Camera>();
        rig.ChangeState("Aiming");
        Assert.Equal(new Vector3(0.8f, 1.6f, 0), rig.pivot.localPosition);
        Assert.Equal(-2, rig.cameraTrans.localPosition.z, 3);
        Assert.Equal(40, cam.fieldOfView, 3);
        rig.ChangeState("Normal");
        Assert.Equal(new Vector3(0, 2, 0), rig.pivot.localPosition);    // the rig's defaults
        Assert.Equal(-6, rig.cameraTrans.localPosition.z, 3);
        Assert.Equal(60, cam.fieldOfView, 3);
        // An unknown id leaves the current state and its pivot offset as they were.
        rig.ChangeState("NoSuchState");
        Assert.Equal("Normal", rig.curState.id);
        Assert.Equal(new Vector3(0, 2, 0), rig.pivot.localPosition);

        // Mouse Y is held at −10 for half a second, and the pitch is expected to end clamped at 35
        // degrees.
        Game.Do("hold \"Mouse Y\" -10");
        Game.Do("wait 0.5");
        Assert.Equal(35, rig.pivot.localEulerAngles.x, 2);
        Game.Do("hold \"Mouse Y\" 0");

        // With holdCamera set, a held Mouse X must not turn the rig; once it is cleared, the
        // still-held Mouse X turns it within 0.1 s.
        rig.holdCamera = true;
        float yaw = rig.transform.eulerAngles.y;
        Game.Do("hold \"Mouse X\" 1");
        Game.Do("wait 0.5");
        Assert.Equal(yaw, rig.transform.eulerAngles.y, 2);
        rig.holdCamera = false;
        Game.Do("wait 0.1");
        Assert.NotEqual(yaw, rig.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void Camera_rig_follows_its_target()
    {
        Game.Play();
        var truck = Game.Find("Truck");
        // The truck jumps about 14.1 units away, the square root of 200, and two seconds must
        // bring the rig within half a unit.
        truck.transform.position = new Vector3(10, 0, 10);
        Game.Do("wait 2");
        Assert.True(Vector3.Distance(CameraManager.singelton.transform.position, truck.transform.position) < 0.5f);
    }

    [Fact]
    public void Effects_restart_play_a_clone_of_an_inactive_effect_and_stop()
    {
        Game.Play();
        var effects = EffectsManager.Instance;
        var blast = effects.blast;
        // While the effect's hierarchy is active, PlayEffect plays and moves the same instance and
        // leaves the ref unchanged.
        effects.PlayEffect(ref blast, new Vector3(1, 2, 3));
        Assert.Same(effects.blast, blast);
        Assert.True(blast.isPlaying);
        Assert.Equal(new Vector3(1, 2, 3), blast.transform.position);
        effects.StopEffect(ref blast);
        Assert.False(blast.isPlaying);

        // With its parent inactive, the effect is not played in place; PlayEffect is expected to
        // write a playing clone into the ref.
        blast.transform.parent.gameObject.SetActive(false);
        var played = blast;
        effects.PlayEffect(ref played, new Vector3(4, 5, 6));
        Assert.NotSame(blast, played);
        Assert.True(played.isPlaying);
        Assert.Equal(new Vector3(4, 5, 6), played.transform.position);

        var sound = SoundManager.Instance;
        // SoundManager's PlayEffect takes the source by value, while its StopEffect takes it by
        // ref.
        sound.PlayEffect(sound.Blast);
        Assert.True(sound.Blast.isPlaying);
        var source = sound.Blast;
        sound.StopEffect(ref source);
        Assert.False(sound.Blast.isPlaying);
    }

    [Fact]
    public void Volumetric_light_builds_a_fading_cone_from_the_spot_light()
    {
        Game.Play();
        var light = Game.Get<Light>("DepotLight");
        light.range = 20;
        Game.Do("wait 0.1");
        var mesh = Game.Get<MeshFilter>("DepotLight").mesh;
        // The far corners are expected at tan(30°) times the range, about 11.55 for a range of 20.
        float size = Mathf.Tan(30 * Mathf.Deg2Rad) * 20;
        // Five vertices and twelve indices: an apex (vertex 0, alpha 0.25) and four far corners
        // (alpha 0), joined by four side triangles with no cap over the far end.
        Assert.Equal(5, mesh.vertices.Length);
        Assert.Equal(new Vector3(size, size, 20), mesh.vertices[1]);
        Assert.Equal(new Vector3(-size, -size, 20), mesh.vertices[3]);
        Assert.Equal(0.25f, mesh.colors[0].a, 4);
        Assert.Equal(0, mesh.colors[2].a);
        Assert.Equal(12, mesh.triangles.Length);
        Assert.Equal(LightType.Spot, light.type);
        Game.Do("wait 0.1");
        Assert.Same(mesh, Game.Get<MeshFilter>("DepotLight").mesh);    // refilled, not made anew
    }

    [Fact]
    public void Global_font_goes_to_every_active_text()
    {
        Game.Play();
        var settings = Game.Find("Canvas").AddComponent<TextSettings>();
        settings.globalFontStyle = new Font { name = "Bold" };
        settings.ApplyGlobalFont();
        Assert.Same(settings.globalFontStyle, Game.Get<Text>("Objectives").font);
        Assert.Null(Game.Get<Text>("InstructionText").font);    // inactive
    }

    [Fact]
    public void Random_position_moves_the_marker_point_within_its_radius_every_second()
    {
        Game.Play();
        var marker = Game.Get<RandomPosition>("Marker");
        Game.Do("wait 1.1");
        var first = Game.Field<Vector3>(marker, "pos");
        // The lower bound rules out a point left on the marker, and 5 is the radius.
        Assert.InRange(Vector3.Distance(first, marker.transform.position), 0.0001f, 5);
        // The point moves only across the ground plane, at the marker's own height.
        Assert.Equal(marker.transform.position.y, first.y);
        Game.Do("wait 1");
        Assert.NotEqual(first, Game.Field<Vector3>(marker, "pos"));
    }

    [Fact]
    public void Resources_and_runtime_references_find_weapons_fill_ammo_and_remove()
    {
        var resources = ScriptableObject.CreateInstance<ResourcesManager>();
        resources.runTime = ScriptableObject.CreateInstance<RunTimeReferences>();
        Weapon a = ScriptableObject.CreateInstance<Weapon>(), b = ScriptableObject.CreateInstance<Weapon>();
        // Both weapons share an id, and GetWeapon is expected to return the first one, a.
        a.id = b.id = "Rifle";
        resources.all_Weapons = new[] { a, b };
        resources.Init();
        Assert.Same(a, resources.GetWeapon("Rifle"));
        Assert.Null(resources.GetWeapon("Bazooka"));

        var runtime = resources.runTime.WeaponToRunTimeWeapons(a);
        // A runtime copy of a Weapon left at its defaults is expected to start with 30 loaded and
        // 60 carried.
        Assert.Equal(30, runtime.curAmmo);
        Assert.Equal(60, runtime.curCarrying);
        runtime.modelInstance = new GameObject("Gun");
        resources.runTime.RemoveRunTimeWeapon(runtime);
        Engine.Frame();
        Assert.Empty(resources.runTime.runtime_weapons);
        // == goes through Unity's overloaded operator, which treats a destroyed object as null;
        // Assert.Null would only check the C# reference.
        Assert.True(runtime.modelInstance == null);
        // A second Init must not bring the removed runtime weapons back.
        resources.Init();
        Assert.Empty(resources.runTime.runtime_weapons);
    }

    [Fact]
    public void Change_state_bool_sets_the_bool_on_entry_and_resets_it_on_exit()
    {
        Game.Menu();
        var controller = new RuntimeAnimatorController();
        var behaviour = ScriptableObject.CreateInstance<ChangeStateBool>();
        behaviour.stateName = "canMove";
        behaviour.resetOnExit = true;
        // Only Land carries the behaviour and Idle has none, so entering Idle runs only Land's
        // exit.
        controller.states["Land"] = new List<StateMachineBehaviour> { behaviour };
        controller.states["Idle"] = new List<StateMachineBehaviour>();
        var animator = new GameObject("Body").AddComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        animator.SetBool("canMove", true);
        // Entering Land sets canMove to false. Leaving it puts it back to true because resetOnExit
        // is set, and entering again sets it false once more.
        animator.Play("Land");
        Assert.False(animator.GetBool("canMove"));
        animator.Play("Idle");
        Assert.True(animator.GetBool("canMove"));
        animator.Play("Land");
        Assert.False(animator.GetBool("canMove"));
    }

    [Fact]
    public void Singleton_finds_the_scene_object_else_creates_one()
    {
        Game.Play();
        Assert.Same(Game.Get<LevelManager>("LevelManager"), BravoBex.SingletonPattern<LevelManager>.Instance);
        Game.Menu();
        // The menu scene has no Tanker, so Instance creates one, and that object is the one
        // FindObjectOfType then finds.
        var created = BravoBex.SingletonPattern<Tanker>.Instance;
        Assert.NotNull(created);
        Assert.Same(created, Object.FindObjectOfType<Tanker>());
    }

    [Fact]
    public void Location_holds_one_of_three_forms()
    {
        // Each constructor fills one form and leaves the others at their defaults: no zone for a
        // point, a zero 3D coordinate for a 2D one, a zero 2D coordinate for a zone.
        var point = new Location(new Vector3(1, 2, 3));
        Assert.Equal(new Vector3(1, 2, 3), point.WorldCord3D);
        Assert.Equal(Location.ZoneTypes.None, point.Zone);
        var flat = new Location(new Vector2(4, 5));
        Assert.Equal(4, flat.WorldCord2D.x);
        Assert.Equal(Vector3.zero, flat.WorldCord3D);
        var zone = new Location(Location.ZoneTypes.B);
        Assert.Equal(Location.ZoneTypes.B, zone.Zone);
        Assert.Equal(0, zone.WorldCord2D.magnitude);
    }
}
