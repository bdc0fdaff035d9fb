/*
 * Runs the player's two controller forms and switches between them. Pressing T, or calling
 * ChangeToTransfomer, hides both forms and their UI and plays a transformation animation. Once
 * that clip finishes, a coroutine activates the new form, its UI, its camera state and its minimap
 * target. Each frame the script mirrors health into the slider and shows the fire button only
 * while the input reports aiming.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Health))]
public class Character : MonoBehaviour
{
    public delegate void Transformed(string id);
    /// <summary>
    /// Raised with "T" once each transformation animation has finished.
    /// </summary>
    public static event Transformed OnTransformed;



    /// <summary>
    /// Index 0 and index 1 are the two forms, and UITypes is matched to them by the same index.
    /// </summary>
    public GameObject[] controllers;
    public GameObject[] UITypes;
    public GameObject DemoTransformation;
    public Animator bikeAimator;
    public Transform crossHiar;
    public bl_MiniMap map;
    public Slider healthSlider;
    public bool aiming;
    public bool canAttack;
    public Vector3 direction;
    public CameraManager Cam;
    public Health myHealth;
    [Space]
    [Header("Shooting")]
    [HideInInspector]
    public CanvasGroup joyStickGroup;
    /// <summary>
    /// False while form 0 is active, true while form 1 is; flipped on every transformation.
    /// </summary>
    bool change;
    int activeControllerIndex;

    public GameObject currentController;

    AIRobotCharacter[] enemies;
    static Character _instance;

    /// <summary>
    /// Set in Start rather than Awake, so it stays null for any script that reads it before this
    /// Start has run.
    /// </summary>
    public static Character Instance
    {
        get { return _instance; }
    }

    bool canTransform;

    Hook truckHook;
    /// <summary>
    /// Seconds since the last transformation; a new one is allowed once it reaches 3.
    /// </summary>
    float transformTimer;

    void Awake()
    {
        myHealth = GetComponent<Health>();
        truckHook = GetComponentInChildren<Hook>();
    }

    void OnEnable()
    {
        // Subscribing and unsubscribing in matching enable and disable calls keeps a disabled
        // character from being revived.
        LevelManager.OnRevive += OnRevive;
    }

    void OnDisable()
    {
        LevelManager.OnRevive -= OnRevive;
    }

    // Use this for initialization
    void Start()
    {
        _instance = this;
        currentController = controllers[0];
        enemies = FindObjectsOfType<AIRobotCharacter>();
        map.m_Target = currentController;
        crossHiar.gameObject.SetActive(false);
        activeControllerIndex = 0;

    }

    void Update()
    {
        transformTimer = transformTimer + Time.deltaTime;
        // For example, a transformation at t = 10 s blocks the next one until t = 13 s.
        canTransform = transformTimer >= 3;
        healthSlider.value = myHealth.CurrentHealth;
        if (enemies == null) { enemies = FindObjectsOfType<AIRobotCharacter>(); }
        ChangeControllerInput();
        // The aiming and normal camera states are only driven while form 1 is active.
        if (change)
        {
            HandleAiming();
        }
        
        Ray ray = Camera.main.ScreenPointToRay(new Vector2(Screen.width / 2, Screen.height / 2f));

        LevelManager.Instance.Game_Elements.fireButton.gameObject.SetActive(FENRARA.InputHadler.Instance.states.states.isAiming);
    }

    void HandleAiming()
    {
        if (FENRARA.InputHadler.Instance.states.states.isAiming)
        {
            CameraManager.singelton.ChangeState("Aiming", false, false);
        }
        else
        {
            CameraManager.singelton.ChangeState("Normal", false, true);
        }
    }

    /// <summary>
    /// Picks the nearest living enemy. It locks on only if that enemy lies within 10–90% of the
    /// viewport width and 20–80% of its height, within 50 degrees of the controller's forward and
    /// within 90 units. Otherwise the direction falls back to 10 units along the camera's forward.
    /// </summary>
    void AutoAiming()
    {
        if (Camera.main == null)
            return;

        if (!aiming)
        {
            return;
        }

        for (int i = 0; i < enemies.Length; i++)
        {
            GameObject foundObject = null;
            float nearestDistance = Mathf.Infinity;
            for (int j = 0; j < enemies.Length; j++)
            {
                if (enemies[j].GetComponent<Health>().isDead)
                    continue;

                float distance = Vector3.Distance(currentController.transform.position, enemies[j].transform.position);
                // Because the test is <=, a later enemy at an equal distance replaces an earlier
                // one.
                if (distance <= nearestDistance)
                {
                    nearestDistance = distance;
                    foundObject = enemies[j].gameObject;
                }
            }
            // When no enemy is alive, the crosshair is parked at one-third of the way down from
            // the top of the screen.
            if (foundObject == null)
            {
                direction = currentController.transform.forward * 10;
                direction = Camera.main.transform.TransformDirection(Vector3.forward) * 10;
                crossHiar.gameObject.transform.position = new Vector2(Screen.width / 2, Screen.height / 1.5f);

                return;
            }

            Vector3 v = foundObject.transform.position;
            Vector2 screenPoint = Camera.main.WorldToViewportPoint(v);
            Vector3 direction1 = v - currentController.transform.position;
            float angle = Vector3.Angle(currentController.transform.forward, direction1);
            float dist = direction1.magnitude;

            if (screenPoint.x <= 0.9f && screenPoint.x >= 0.1f && screenPoint.y <= 0.8f && screenPoint.y >= 0.2f && angle <= 50 && dist <= 90)
            {
                if (!aiming)
                {
                    SoundManager.Instance.PlayEffect(SoundManager.Instance.TargetLocked);
                }
                direction = direction1;
                // Aims the crosshair one unit above the enemy's position.
                Vector3 pos = Camera.main.WorldToScreenPoint(v + Vector3.up);
                pos.z = 10;
                crossHiar.transform.position = pos;
            }
            else
            {
                direction = Camera.main.transform.TransformDirection(Vector3.forward) * 10;
                crossHiar.gameObject.transform.position = new Vector2(Screen.width / 2, Screen.height / 2);
            }
        }
    }

    /// <summary>
    /// Changes the input if the key is pressed
    /// </summary>
    void ChangeControllerInput()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            ChangeToTransfomer();
        }
    }

    public void ChangeToTransfomer()
    {
        // Requests are ignored during the 3-second cooldown and after death.
        if (!canTransform || myHealth.isDead)
            return;

        // Both forms and both UIs are hidden so that neither is controllable while the animation
        // plays.
        for (int i = 0; i < controllers.Length; i++)
        {
            controllers[i].SetActive(false);
        }
        for (int i = 0; i < UITypes.Length; i++)
        {
            UITypes[i].SetActive(false);
        }

        // Captured before currentController is swapped, so the new form takes the old form's
        // position and rotation.
        Transform curtrans = currentController.transform;
        change = !change;
        activeControllerIndex = change ? 1 : 0;
        
        DemoTransformation.SetActive(true);
        Cam.target = DemoTransformation.transform;
        Vector3 pos = curtrans.position;
        // The animation object is placed 1.6 units above the old form.
        pos.y += 1.6f;
        if (change)
        {
            bikeAimator.CrossFade("BikeToRobot", 0.0f);
        }
        else
        {
            bikeAimator.CrossFade("RobotToBike", 0.0f);
            currentController.transform.position += Vector3.up;
        }
        DemoTransformation.transform.position = pos;
        DemoTransformation.transform.rotation = curtrans.transform.rotation;
        SoundManager.Instance.PlayEffect(SoundManager.Instance.transformingSound);

        controllers[activeControllerIndex].transform.position = curtrans.transform.position;
        controllers[activeControllerIndex].transform.rotation = curtrans.transform.rotation;
        currentController = controllers[activeControllerIndex];
        // Resetting the timer here starts the cooldown from the beginning of the transformation,
        // not from its end.
        transformTimer = 0;
        StartCoroutine(WaitToFinishAnimation());
    }

    System.Collections.IEnumerator WaitToFinishAnimation()
    {
        // Waits until the transformation clip has played through once before restoring the real
        // controller and UI. The first frame lets the cross-fade take effect before it is read.
        yield return null;
        while (bikeAimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            yield return null;
        }
        // Listeners are notified only after the clip has completed, before the new form is shown.
        if (OnTransformed != null)
        {
            OnTransformed("T");
        }
        DemoTransformation.SetActive(false);
        currentController.SetActive(true);
        UITypes[activeControllerIndex].SetActive(true);
        joyStickGroup.gameObject.SetActive(true);
        if (change)
        {
            UITypes[1].SetActive(true);

            Cam.ChangeState("Normal", false, true);
        }
        else
        {
            UITypes[0].SetActive(true);
            currentController = controllers[0];
            Cam.ChangeState("Truck", true, false);

        }
        // The camera and minimap switch from the animation object back to the active form.
        Cam.target = currentController.transform;
        map.m_Target = currentController;  
        StopCoroutine(WaitToFinishAnimation());
    }

    /// <summary>
    /// Called through LevelManager.OnRevive. It clears the dead flag and refills health to its
    /// starting value.
    /// </summary>
    void OnRevive()
    {
        myHealth.isDead = false;
        myHealth.CurrentHealth = myHealth.StartingHealth;
        foreach (GameObject Controllers in controllers) { IKillable Killable = Controllers.GetComponent<IKillable>(); }
    }
}
