// Gameplay that rests on physics, triggers and the nav agent, driven through frames and input.
using FENRARA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the game scene through held axes, key presses and waits. Positions are checked within
/// ranges because movement runs through physics and the nav agent.
/// </summary>
public class GameplayTests
{
    static LevelManager Level => LevelManager.Instance;
    /// <summary>
    /// Looked up on every access, so it reads the robot of whichever scene the last Play started.
    /// </summary>
    static StatesManager Robot => Game.Get<StatesManager>("Robot");

    /// <summary>
    /// Waits out the 3 s cooldown, presses T and lets the 1.5 s transformation finish. An
    /// instruction opened by the change would hold time at 0, so it is closed.
    /// </summary>
    static void BecomeRobot()
    {
        Game.Do("wait 3");
        Game.Do("press T");
        Game.Do("wait 1.5");
        if (Game.Active("InstructionPanel")) Game.Do("click OK");
    }

    /// <summary>What changes in one game second at 60 and at 120 frames a second (half time scale).</summary>
    static float[] AtTwoFrameRates(int level, System.Action setup, System.Func<float> measure)
    {
        var changes = new float[2];
        for (int i = 0; i < 2; i++)
        {
            // Each run starts the level afresh, so both measure from the same state, with setup
            // applied after the start.
            Game.Play(level);
            setup();
            // i = 0 gives scale 1 and a 1 s wait, while i = 1 gives scale 0.5 and a 2 s wait. Each
            // run covers one game second, the second one in twice the frames.
            Time.timeScale = 1f / (i + 1);
            float before = measure();
            Game.Do($"wait {i + 1}");
            changes[i] = measure() - before;
        }
        return changes;
    }

    [Fact]
    public void Truck_drives_steers_by_speed_rolls_and_pulls_the_trailer()
    {
        Game.Play();
        Transform truck = Game.Find("Truck").transform, trailer = Game.Find("Trailer").transform;
        Game.Do("hold Horizontal 1");
        Game.Do("wait 0.5");
        Assert.Equal(0, truck.eulerAngles.y, 2);      // a standing truck does not turn
        Game.Do("hold Horizontal 0");
        Game.Do("hold Vertical 1");
        Game.Do("wait 1");
        // One second at full throttle is expected to cover 3 to 10 units, with the trailer kept
        // 7.5 units behind.
        Assert.InRange(truck.position.z, 3, 10);
        Assert.Equal(7.5f, Vector3.Distance(truck.position, trailer.position), 2);
        Game.Do("hold Horizontal 1");
        Game.Do("wait 0.3");
        // At speed, the same steering turns the truck and rolls it half a degree to 359.5, while
        // the wheel mesh stays on its collider.
        Assert.InRange(truck.eulerAngles.y, 1, 90);
        Assert.Equal(359.5f, truck.eulerAngles.z, 1);
        Assert.Equal(Game.Find("FrontWheel").transform.position, Game.Find("FrontWheelMesh").transform.position);
        Game.Do("hold Horizontal 0");
        Game.Do("wait 0.1");
        // Adding 180 moves angles near zero from either side to near 180, so both 359.9 and 0.1
        // pass; for example, 359 + 180 = 539, and 539 % 360 = 179.
        Assert.Equal(180, (truck.eulerAngles.z + 180) % 360, 2);

        // Compares the distance driven in one game second at the two frame rates.
        var driven = AtTwoFrameRates(1, () => Game.Do("hold Vertical 1"), () => Game.Find("Truck").transform.position.z);
        Assert.InRange(driven[1] / driven[0], 0.95f, 1.05f);    // the same at any frame rate
    }

    [Fact]
    public void Reversing_into_the_detached_trailer_hooks_it_again()
    {
        Game.Play();
        var hook = Game.Get<Hook>("Hook");
        // Detaching, driving forward for a second and then reversing for two brings the hook back
        // to the trailer.
        Game.Do("click Detach");
        Game.Do("hold Vertical 1");
        Game.Do("wait 1");
        Game.Do("hold Vertical -1");
        Assert.False(hook.attatched);
        Game.Do("wait 2");
        Assert.True(hook.attatched);
        Assert.Same(Game.Get<Rigidbody>("Truck"), hook.trailerJoint.connectedBody);
        // Once hooked, the trailer is joined to the truck and its rotation constraint is cleared.
        Assert.Equal(RigidbodyConstraints.None, Game.Get<Rigidbody>("Trailer").constraints);
    }

    [Fact]
    public void Robot_moves_with_the_camera_runs_crouches_and_aims()
    {
        Game.Play();
        BecomeRobot();
        var robot = Game.Find("Robot").transform;
        Game.Do("hold Vertical 1");
        Game.Do("wait 1");
        // Walking covers about 4 units a second, running with Fire3 about 8, and after Jump, which
        // toggles crouching, about 2.
        Assert.InRange(robot.position.z, 3.5f, 4.5f);
        Game.Do("hold Fire3 1");
        Game.Do("wait 1");
        Assert.InRange(robot.position.z, 11.5f, 12.5f);
        Game.Do("hold Fire3 0");
        Game.Do("press Jump");
        Game.Do("wait 1");
        Assert.InRange(robot.position.z, 13.5f, 14.5f);
        Game.Do("press Jump");
        Game.Do("hold Vertical 0");
        // A tenth of a second of Mouse X turns the camera, and forward input then moves the robot
        // along +x, following the camera.
        Game.Do("hold \"Mouse X\" 1");
        Game.Do("wait 0.1");
        Game.Do("hold \"Mouse X\" 0");
        Game.Do("hold Vertical 1");
        Game.Do("wait 0.5");
        Assert.True(robot.position.x > 0.5f);        // camera-relative
        // Fire2 starts aiming at once, and the Fire object and the Aiming camera state follow
        // after a frame.
        Game.Do("press Fire2");
        Assert.True(Robot.states.isAiming);
        Game.Do("wait 0.1");
        Assert.True(Game.Active("Fire"));
        Assert.Equal("Aiming", CameraManager.singelton.curState.id);
    }

    [Fact]
    public void Robot_fires_only_while_aiming_at_its_fire_rate_and_destroys_the_tower()
    {
        Game.Play(2);
        BecomeRobot();
        Game.Do("hold Vertical 1");
        Game.Do("wait 3");
        Game.Do("hold Vertical 0");
        var model = Game.Find("TowerModel");
        // Fire1 alone fires nothing. While aiming, it fires at 0, 0.2 and 0.4 s, so 30 rounds
        // become 27 in half a second.
        Game.Do("hold Fire1 1");
        Game.Do("wait 0.5");
        Assert.Equal(30, Robot.weaponManager.curWeapon.curAmmo);
        Game.Do("press Fire2");
        Game.Do("wait 0.5");
        Assert.Equal(27, Robot.weaponManager.curWeapon.curAmmo);    // at once, then every 0.2 s
        // Three hits leave the tower at 25 of 100, so each hit takes 25, and a hit within the next
        // half second takes it to 0.
        Assert.Equal(25, Game.Get<Health>("Tower").CurrentHealth);
        Game.Do("wait 0.5");
        // A destroyed object converts to false through Unity's bool operator.
        Assert.False(model);
        Assert.True(Game.Get<ParticleSystem>("TowerBlast").isPlaying);
        Assert.True(Game.Active("One shot audio"));
        Assert.Equal(1, Level.Objectives);
    }

    [Fact]
    public void Robot_switches_weapons_but_not_while_aiming()
    {
        Game.Play();
        BecomeRobot();
        var weapons = Robot.weaponManager;
        // The pistol becomes current, and only its model stays active.
        Game.Do("click SecondaryWeapon");
        Assert.Same(weapons.secondaryWeapon, weapons.curWeapon);
        Assert.Equal("Pistol", weapons.curWeapon.weaponActual.id);
        Assert.True(weapons.secondaryWeapon.modelInstance.activeSelf);
        Assert.False(weapons.mainWeapon.modelInstance.activeSelf);
        // While aiming, MainWeapon is refused; after Fire2 ends aiming, it is accepted.
        Game.Do("press Fire2");
        Game.Do("click MainWeapon");
        Assert.Same(weapons.secondaryWeapon, weapons.curWeapon);
        Game.Do("press Fire2");
        Game.Do("click MainWeapon");
        Assert.Same(weapons.mainWeapon, weapons.curWeapon);
    }

    [Fact]
    public void Robot_flies_and_hovers_above_the_ground()
    {
        Game.Play();
        BecomeRobot();
        // Fly toggles flying. The robot hovers 2 to 5 units up using the swimming animator, and a
        // second press brings it back to the ground.
        Game.Do("press Fly");
        Game.Do("wait 3");
        Assert.Equal(FENRARA.CharStates.flying, Robot.curState);
        Assert.InRange(Game.Find("Robot").transform.position.y, 2, 5);
        Assert.Equal("SwimmingAnimator", Robot.anim.runtimeAnimatorController.name);
        Game.Do("press Fly");
        Game.Do("wait 3");
        Assert.Equal(0, Game.Find("Robot").transform.position.y, 1);
    }

    [Fact]
    public void Robot_death_drops_the_weapon_and_loses_the_level()
    {
        Game.Play();
        BecomeRobot();
        // Taken before death, while the gun still hangs on the robot.
        var gun = Robot.weaponManager.curWeapon.wHook.transform;
        Game.Get<Health>("Player").TakeDamage(100);
        Assert.True(Robot.states.isDead);
        // Death drops the gun: it loses its parent and gains a Rigidbody, while the robot plays
        // Death.
        Assert.Null(gun.parent);
        Assert.NotNull(gun.GetComponent<Rigidbody>());
        Assert.True(Robot.anim.GetCurrentAnimatorStateInfo(0).IsName("Death"));
        Game.Do("wait 2.1");
        Assert.True(Game.Active("LevelFailed"));
    }

    [Fact]
    public void Walker_moves_when_grounded_moves_slower_while_aiming_and_dies()
    {
        Game.Play(3);
        var walker = Game.Find("Walker").transform;
        var tps = walker.GetComponent<TPSController>();
        float start = walker.position.z;
        Game.Do("hold Vertical 1");
        Game.Do("wait 0.5");
        Assert.True(walker.position.z > start + 1);
        // Fire2 aims: the crosshair shows, the Aiming state is set and move speed drops from 9 to
        // 4, yet the walker still covers more than 1 unit in half a second.
        Game.Do("press Fire2");
        Assert.True(Character.Instance.aiming);
        Assert.True(Game.Active("Crosshair"));
        Assert.Equal("Aiming", tps.activeStateID);
        float aimed = walker.position.z;
        Game.Do("wait 0.5");
        Assert.True(walker.position.z > aimed + 1);
        Assert.Equal(4, tps.moveSpeed);
        Game.Do("press Fire2");
        Assert.Equal("Normal", tps.activeStateID);
        Assert.Equal(9, tps.moveSpeed);
        // Killing the walker plays Death and loses the level at once.
        walker.GetComponent<Health>().TakeDamage(100);
        Assert.True(walker.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Death"));
        Assert.Equal("Loose", GameManager.Instance.GameStatus);

        var walked = AtTwoFrameRates(3, () => Game.Do("hold Vertical 1"), () => Game.Find("Walker").transform.position.z);
        Assert.InRange(walked[1] / walked[0], 0.95f, 1.05f);    // the same at any frame rate
        // Lifted 50 units, the walker falls, and equal drops at both frame rates show that the
        // fall doesn't depend on frame rate either.
        var fallen = AtTwoFrameRates(3, () => Game.Find("Walker").transform.position += Vector3.up * 50, () => Game.Find("Walker").transform.position.y);
        Assert.InRange(fallen[1] / fallen[0], 0.95f, 1.05f);
    }

    [Fact]
    public void Aircraft_climbs_no_steeper_than_60_degrees_holds_the_camera_and_refills_health()
    {
        Game.Play(3);
        var aircraft = Game.Find("AirCraft").transform;
        // Level 3 starts with the camera held and its pitch at 10 degrees.
        Assert.True(CameraManager.singelton.holdCamera);
        Assert.Equal(10, CameraManager.singelton.pivot.localEulerAngles.x, 1);
        var health = Character.Instance.myHealth;
        health.CurrentHealth = 50;
        aircraft.GetComponent<AirCraft>().enabled = false;    // the refill starts when the aircraft is enabled
        aircraft.GetComponent<AirCraft>().enabled = true;
        float y = aircraft.position.y;
        Game.Do("hold Vertical 1");
        Game.Do("wait 3");
        // An x angle of 300 is −60, the steepest climb allowed, reached within 3 s of full input.
        Assert.Equal(300, aircraft.eulerAngles.x, 0);
        Assert.True(aircraft.position.y > y + 5);
        // Health refills from 50 to 65 over those 3 s, 5 a second.
        Assert.Equal(65, health.CurrentHealth);
        Game.Do("hold Vertical 0");
        Game.Do("hold Horizontal 1");
        Game.Do("wait 1");
        Assert.InRange(aircraft.eulerAngles.y, 5, 180);
        // The aircraft's death disables it and releases the camera hold.
        aircraft.GetComponent<Health>().TakeDamage(100);
        Assert.False(aircraft.GetComponent<AirCraft>().enabled);
        Assert.False(CameraManager.singelton.holdCamera);
        float dead = health.CurrentHealth;
        Game.Do("wait 2.1");
        Assert.Equal(dead, health.CurrentHealth);    // the refill stops with the aircraft
        Assert.True(Game.Active("LevelFailed"));
    }

    [Fact]
    public void Weapons_shoot_damages_what_it_hits_and_shows_its_health()
    {
        Game.Play(2);
        var gun = new GameObject("Gun").AddComponent<Weapons>();
        gun.power = 30;
        gun.shootEffect = new GameObject("Flash").AddComponent<ParticleSystem>();
        gun.shootEffect.startSpeed = 40;
        // The gun is shot straight ahead from this point, and the 30 power hit takes the level 2
        // tower from 100 to 70.
        gun.transform.position = new Vector3(200, 1, 18);
        gun.Shoot(Vector3.forward);
        Assert.Equal(70, Game.Get<Health>("Tower").CurrentHealth);
        var slider = Game.Get<Slider>("EnemyHealth");
        // The enemy health slider shows the hit target's health out of its maximum.
        Assert.Equal(100, slider.maxValue);
        Assert.Equal(70, slider.value);
        // With a start speed of 40, the flash lives 0.5 s, which is 20 units of travel.
        Assert.Equal(0.5f, gun.shootEffect.startLifetimeMultiplier, 3);
        Assert.True(gun.shootEffect.isPlaying);
    }

    [Fact]
    public void Patrol_walks_its_points_chases_shoots_and_loses_the_player()
    {
        Game.Play(2);
        var patrol = Game.Get<Patrol>("Patrol");
        // After 3 s the patrol has left its start at (230, 0, 30) and is in Run.
        Game.Do("wait 3");
        Assert.NotEqual(new Vector3(230, 0, 30), patrol.transform.position);
        Assert.Equal(Patrol.State.Run, patrol.AIState);
        var truck = Game.Find("Truck").transform;
        // Putting the truck 18 units from the patrol's start makes it chase, then attack and hurt
        // the player within 3 s.
        truck.position = new Vector3(230, 0, 12);
        Game.Do("wait 0.1");
        Assert.Equal(Patrol.State.Chase, patrol.AIState);
        Game.Do("wait 3");
        Assert.Equal(Patrol.State.Attack, patrol.AIState);
        Assert.True(Character.Instance.myHealth.CurrentHealth < 100);
        // Moved far away, the player is lost within 0.2 s and the patrol runs again.
        truck.position = new Vector3(230, 0, -40);
        Game.Do("wait 0.2");
        Assert.Equal(Patrol.State.Run, patrol.AIState);
    }

    [Fact]
    public void Patrol_dies_by_health_or_by_a_weapon_trigger_and_counts_as_an_objective()
    {
        Game.Play(2);
        // A kill through Health counts one objective, taking the count to 2.
        Game.Get<Health>("Patrol").TakeDamage(100);
        Assert.Equal(2, Level.Objectives);
        Game.Get<Patrol>("Patrol").OnTriggerEnter(Game.Get<Collider>("RiflePrefab"));    // the engine tells a disabled script too
        Assert.Equal(2, Level.Objectives);
        // On death the Bips object hides, the blast and the neutralized sound play, and a frame
        // later the nav agent is gone.
        Assert.False(Game.Active("Bips"));
        Assert.True(Game.Get<ParticleSystem>("PatrolBlast").isPlaying);
        Assert.True(Game.Get<AudioSource>("TargetNeutralized").isPlaying);
        Game.Do("wait 0.1");
        Assert.Null(Game.Get<Patrol>("Patrol").GetComponent<UnityEngine.AI.NavMeshAgent>());

        Game.Play(2);
        BecomeRobot();
        var patrol = Game.Find("Patrol");
        // The robot is put 0.8 units short of the patrol along z, so the two overlap in the next
        // physics step.
        Game.Find("Robot").transform.position = patrol.transform.position - new Vector3(0, 0, 0.8f);
        Game.Do("wait 0.1");
        Assert.Equal(1, Level.Objectives);    // the transform quest is done too
        Assert.True(Game.Get<AudioSource>("DeathSound").isPlaying);
        // The Patrol component goes at once, and the object itself within 5 s.
        Assert.Null(patrol.GetComponent<Patrol>());
        Game.Do("wait 5");
        Assert.False(patrol);

        Game.Play(2);
        BecomeRobot();
        var bystander = Game.Get<Patrol>("Patrol");
        var gun = Robot.weaponManager.curWeapon.wHook.GetComponent<Collider>();
        bystander.isObjective = false;
        bystander.OnTriggerEnter(gun);
        Assert.Equal(2, Level.Objectives);    // only an objective counts
        bystander.isObjective = true;
        bystander.OnTriggerEnter(gun);        // a second weapon in the same physics step finds it dead
        Assert.Equal(2, Level.Objectives);
    }

    [Fact]
    public void Shooter_closes_in_fires_stops_out_of_range_and_falls_as_a_ragdoll_dropping_its_weapon()
    {
        Game.Play(2);
        var shooter = Game.Get<EnemyAIController>("Shooter");
        var truck = Game.Find("Truck").transform;
        // Puts the truck near the shooter.
        truck.position = new Vector3(180, 0, 52);
        Game.Do("wait 1");
        Assert.Equal(1, shooter.states.inp.vertical, 1);    // it walks ahead, facing its way
        Game.Do("wait 3");
        // Within 3 more seconds it has closed to under 7 units, shoots and hurts the player.
        Assert.True(Vector3.Distance(shooter.transform.position, truck.position) < 7);
        Assert.True(shooter.states.states.isShooting);
        Assert.True(Character.Instance.myHealth.CurrentHealth < 100);
        truck.position = new Vector3(180, 0, 90);
        Game.Do("wait 0.1");
        Assert.False(shooter.states.states.isShooting);    // out of range it stops
        Assert.Equal(0, shooter.states.inp.moveAmount);
        var gun = shooter.states.weaponManager.curWeapon.wHook.transform;
        // 50 damage kills it. The animator and nav agent stop, the Hips rigidbody stops being
        // kinematic, the gun is unparented and the death effect plays; a second later the gun has
        // fallen below 1.4.
        shooter.GetComponent<Health>().TakeDamage(50);
        Assert.False(shooter.states.anim.enabled);
        Assert.False(shooter.nav.enabled);
        Assert.False(Game.Find("Hips").GetComponent<Rigidbody>().isKinematic);
        Assert.Null(gun.parent);
        Assert.True(Game.Get<ParticleSystem>("DeathEffect").isPlaying);
        Game.Do("wait 1");
        Assert.True(gun.position.y < 1.4f);

        Game.Play(2);
        shooter = Game.Get<EnemyAIController>("Shooter");
        Assert.Null(shooter.deathEffectt);                 // it takes its death effect 0.5 s in
        gun = shooter.states.weaponManager.curWeapon.wHook.transform;
        // Killed right at the start, before it has its death effect, it must still drop its gun.
        shooter.GetComponent<Health>().TakeDamage(50);
        Assert.Null(gun.parent);
    }

    [Fact]
    public void Oil_is_pumped_only_with_the_trailer_and_the_whole_quest_completes_the_level()
    {
        Game.Play();
        var truck = Game.Find("Truck").transform;
        // At the depot: close the instruction, detach with C, then close the next one.
        truck.position = new Vector3(0, 0, 38);
        Game.Do("wait 0.1");
        Game.Do("click OK");
        Game.Do("press C");
        Game.Do("click OK");
        truck.position = new Vector3(0, 0, 50);
        Game.Do("wait 0.1");
        truck.position = new Vector3(0, 0, 38);
        Game.Do("wait 0.1");     // the hook touches the trailer again
        Game.Do("click OK");
        Game.Do("press C");
        // Driving to the pump at z 73 without the trailer gives this message and no pump slider.
        truck.position = new Vector3(0, 0, 73);
        Game.Do("wait 0.1");
        Assert.Equal("You Left The Trailer Behind", Game.Get<Text>("InstructionText").text);
        Game.Do("click OK");
        Assert.False(Game.Active("PumpSlider"));
        // Back at the depot, the hook catches the trailer again.
        truck.position = new Vector3(0, 0, 38);
        Game.Do("wait 0.1");
        Assert.True(Game.Get<Hook>("Hook").attatched);
        truck.position = new Vector3(0, 0, 73);
        // With the trailer, the slider starts and reads about 2 after 2 s, roughly 1 a second.
        Game.Do("wait 2");
        Assert.True(Game.Active("PumpSlider"));
        Assert.InRange(Game.Get<Slider>("PumpSlider").value, 1.5f, 2.1f);
        // Pumping ends within 3.2 s more and brings the transform instruction.
        Game.Do("wait 3.2");
        Assert.Equal("Press T or Transform to become the robot", Game.Get<Text>("InstructionText").text);
        Game.Do("click OK");
        Game.Do("press T");
        // Transforming finishes the quest, and 3.6 s covers the 1.5 s change plus the delay before
        // the panel.
        Game.Do("wait 3.6");
        Assert.True(Game.Active("LevelComplete"));
        // Completing level 1 stores 2 and asks for interstitial 4; Next then loads level 2.
        Assert.Equal(2, Preferences.Instance.Level);
        Assert.Contains("Ads: interstitial 4", Game.Log);
        Game.Do("click Next");
        Assert.Equal(2, LevelManager.Instance.Current);
        Assert.True(Game.Active("Level2"));
    }
}
