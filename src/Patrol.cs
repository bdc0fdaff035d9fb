/*
 * Drives an enemy on a NavMesh. It loops through patrol points, chases the player's current
 * controller when it comes near, stops at attack range to shoot, and goes back to patrolling if
 * the player gets far away. FixedUpdate moves between states, then FindState does each state's
 * agent work. OnHit handles weapon triggers by destroying the enemy, while Die switches it off and
 * leaves the body in place.
 */
using UnityEngine;

public class Patrol : AIRobotCharacter, IKillable
{
    public enum EnemyType
    {
        Melee,
        Range
    }

    public enum State
    {
        Idle,
        walk,
        Run,
        Attack,
        Die,
        Chase,
        Retrieve
    }

    public Transform[] points;
    public GameObject bips;
    /// <summary>
    /// Index of the next patrol point to head for; it wraps back to 0.
    /// </summary>
    public int destPoint = 0;
    UnityEngine.AI.NavMeshAgent agent;
    /// <summary>
    /// Chasing starts below StartChaseDistance and stops above LoseDistance. Attacking starts
    /// inside AttackRange and stops only beyond AttackRange + 1.
    /// </summary>
    public float StartChaseDistance;
    public float LoseDistance;
    public float AttackRange;
    public EnemyType enemytype;
    public State AIState;
    private UnityEngine.Animator anim;
    private bool isDead = false;
    public int health = 100;
    public Color RayColor = Color.white;

    // Use this for initialization
    private void Start()
    {
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        anim = GetComponent<Animator>();
        // Without auto-braking the agent does not slow down before each point, so the patrol keeps
        // moving.
        agent.autoBraking = false;
        agent.speed = 2.5f;
    }

    void GotoNextPoint()
    {
        // Returns if no points have been set up
        if (points.Length == 0)
            return;

        // Set the agent to go to the currently selected destination.
        agent.destination = points[destPoint].position;

        // Choose the next point in the array as the destination,
        // cycling to the start if necessary.
        destPoint = (destPoint + 1) % points.Length;
    }

    private void FixedUpdate()
    {        
        // Nothing runs until the level manager has a PlayerMain.
        if (!isDead && LevelManager.Instance.PlayerMain != null)
        {
            if (AIState == State.Idle)
            {
                AIState = State.Run;
            }
            else
            {
                if (AIState == State.Run && Vector3.Distance(transform.position, Character.Instance.currentController.transform.position) < StartChaseDistance)
                {
                    AIState = State.Chase;
                    // The agent halts at AttackRange, which is the same distance the attack check
                    // below compares against.
                    agent.stoppingDistance = AttackRange;
                    agent.speed = 5f;
                }
            }

            if (AIState == State.Chase && Vector3.Distance(transform.position, Character.Instance.currentController.transform.position) > LoseDistance)
            {
                // Resetting the stopping distance lets the agent reach each patrol point again.
                agent.stoppingDistance = 0.0f;
                GotoNextPoint();
                AIState = State.Run;
            }

            else if (AIState == State.Chase && Vector3.Distance(transform.position, Character.Instance.currentController.transform.position) < agent.stoppingDistance && !Character.Instance.myHealth.isDead)
            {
                // Reached only while chasing, once closer than the stopping distance and while the
                // player is alive. Drag 5 damps the body so it does not slide while shooting.
                AIState = State.Attack;
                anim.SetBool("Shoot", true);
                GetComponent<Rigidbody>().drag = 5;
                anim.SetBool("Run", false);
                anim.SetBool("Walk", false);
                Debug.Log("Heyyyyyaaaahhhhhhh");
            }

            if (AIState == State.Attack && Vector3.Distance(transform.position, Character.Instance.currentController.transform.position) < AttackRange)
            {
                if (enemytype == EnemyType.Melee)
                {
                    MeleeAttacks();
                }

                else
                {
                    // A ranged enemy fires only while its animator is in the "Shoot" state.
                    if (anim.GetCurrentAnimatorStateInfo(0).IsName("Shoot"))
                    {
                        RangeAttacks();
                    }
                }
            }
            else
            {
                // With AttackRange 10, the enemy enters attack below 10 and returns to chase only
                // above 11. Between 10 and 11 it stays in attack but does not fire.
                if (AIState == State.Attack && Vector3.Distance(transform.position, Character.Instance.currentController.transform.position) > AttackRange + 1.0f)
                {
                    AIState = State.Chase;
                    anim.SetBool("Shoot", false);
                    anim.SetBool("Run", true);
                    GetComponent<Rigidbody>().drag = .05f;

                    Chase();
                }
            }
            // Runs after the transitions, so a state chosen in this step is acted on in the same
            // step.
            FindState();

        }
    }

    public void FindState()
    {
        switch (AIState)
        {
            case State.Run:
                // Once the path is computed and the agent is within 0.5 units of its point, it
                // goes back to walking speed 2.5 and heads for the next point. This is also where
                // the chase speed of 5 is undone.
                if (!agent.pathPending && agent.remainingDistance < 0.5f)
                {
                    agent.speed = 2.5f;
                    GetComponent<Animator>().SetBool("Walk", true);
                    GetComponent<Animator>().SetBool("Run", false);
                    transform.LookAt(null);
                    GotoNextPoint();
                }
                break;
            case State.Chase:
                Chase();
                break;

            case State.Retrieve:
                Retrieve();
                break;

            default:
                break;
        }
    }

    public void Chase()
    {
        GetComponent<Animator>().SetBool("Walk", false);
        GetComponent<Animator>().SetBool("Run", true);
        agent.destination = LevelManager.Instance.PlayerMain.transform.position;
    }

    public void Retrieve()
    {
        GotoNextPoint();
    }

    public void MeleeAttacks()
    {
    }

    public void RangeAttacks()
    {
        transform.LookAt(Character.Instance.currentController.transform);
        GetComponent<GunScript>().Shoot();
    }

    public void OnHit()
    {
        // Each hit removes 100, so at the default health of 100 a single hit kills.
        health = health - 100;
        if (health <= 0)
        {
            Destroy(GetComponent<GunScript>());
            GetComponent<Animator>().Play("Death");
            GameObject.Find("DeathSound").GetComponent<AudioSource>().Play();
            if (isObjective)
            {
                LevelManager.Instance.Objectives--;
                LevelManager.Instance.OnLevelCheck();
            }
            Debug.LogError("hideeee");

            // isDead is set before this component removes itself, and the object follows 5 seconds
            // later.
            Destroy(gameObject, 5);
            isDead = true;
            Destroy(GetComponent<Patrol>());
        }
    }

    public void OnTriggerEnter(Collider Collide)
    {
        // Only weapon colliders whose parent is not tagged "Enemy" count, so enemies do not hurt
        // each other. The health check ignores further hits once the enemy is dead.
        if (Collide.tag == "Weapon" && Collide.transform.parent.tag != "Enemy" && health > 0)
        {
            OnHit();
        }
    }

    public void OnCollisionEnter(Collision Collide)
    {
        if (Collide.collider.tag == "Car")
        {

        }
    }

    public void Die()
    {
        // Unlike OnHit, this path keeps the object and only switches off its agent, script and
        // gun.
        SoundManager.Instance.PlayEffect(SoundManager.Instance.targetNutralized);
        GetComponent<bl_MiniMapItem>().DestroyItem(false);
        bips.SetActive(false);
        if (deathEffectt.isPlaying) { deathEffectt.Stop(); }
        deathEffectt.Play();       
        if (isObjective)
        {
            LevelManager.Instance.Objectives--;
            LevelManager.Instance.OnLevelCheck();
        }
        GetComponent<Animator>().CrossFade("Death", 0.0f);
        // The engine still sends triggers to a disabled script, so a weapon touching the body
        // finds no health left to take.
        health = 0;
        Destroy(agent);
        this.enabled = false;
        GetComponent<GunScript>().enabled = false;
        // Detaching from the parent lets the body stay in the world independently of whatever held
        // it.
        transform.parent = null;
    }

    public void Revive()
    {

    }

    private void OnDrawGizmos()
    {
        Gizmos.color = RayColor;
        // Draws a line from each point to the one before it, with a sphere on every point except
        // the first.
        for (int i = 0; i < points.Length; i++)
        {
            Vector3 pos = points[i].position;
            if (i > 0)
            {
                Vector3 prev = points[i - 1].position;
                Gizmos.DrawLine(prev, pos);
                Gizmos.DrawWireSphere(pos, .5f);
            }
        }

    }
}
