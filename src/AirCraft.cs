/*
 * Flies the player's aircraft. Each physics step pushes its Rigidbody forward, while each frame
 * turns the player's input axes into a target rotation that the body and the camera ease toward.
 * Enabling it plays its sound, holds the camera, tips the camera's first child down 10 degrees,
 * hides the character's crosshair and starts topping up the character's health. Disabling it
 * undoes the camera hold and the crosshair, and stops that top-up. Die disables the script, marks
 * the game as lost and asks the level manager to re-check the level.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class AirCraft : MonoBehaviour, IKillable
{
    /// <summary>
    /// Degrees added to the nose tilt each frame per unit of vertical input.
    /// </summary>
    public float pitch;
    /// <summary>
    /// Bank angle on z per unit of horizontal input, negated so the craft leans into the turn.
    /// </summary>
    public float yaw;
    /// <summary>
    /// Degrees added to the heading per unit of horizontal input, measured from the current heading
    /// each frame.
    /// </summary>
    public float roll;
    public float speed = 2;
    bool power;

    float horizontal, vertical;
    Rigidbody m_Rigibody;
    /// <summary>
    /// Accumulated nose angle, kept between -60 and 60.
    /// </summary>
    float tilt;

    // Use this for initialization
    void Start()
    {
        m_Rigibody = GetComponent<Rigidbody>();
    }

    void OnEnable()
    {
        GetComponent<AudioSource>().Play();
        StartCoroutine(RestoreHealth());
        CameraManager.singelton.holdCamera = true;
        CameraManager.singelton.transform.GetChild(0).localEulerAngles = new Vector3(10, 0, 0);
        Character.Instance.crossHiar.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        CameraManager.singelton.holdCamera = false;
        Character.Instance.crossHiar.gameObject.SetActive(true);
        StopAllCoroutines();
    }

    System.Collections.IEnumerator RestoreHealth()
    {
        // Every half second adds 3 until health is no longer below StartingHealth; from 91 of 100
        // it goes 94, 97, 100 and stops. The slider is updated with each step.
        while (Character.Instance.myHealth.CurrentHealth < Character.Instance.myHealth.StartingHealth)
        {
            yield return new WaitForSeconds(0.5f);
            Character.Instance.myHealth.CurrentHealth += 3;
            Character.Instance.healthSlider.value = Character.Instance.myHealth.CurrentHealth;
        }
    }

    // Update is called once per frame
    void Update()
    {
        vertical = CrossPlatformInputManager.GetAxis("Vertical");
        horizontal = CrossPlatformInputManager.GetAxis("Horizontal");
        // With no horizontal input the bank target is 0, so the craft levels out. While input is
        // held, the heading target sits ahead of the current heading, so the turn keeps going.
        Vector3 eulerAngleVelocity = new Vector3(0, transform.localEulerAngles.y + roll * horizontal, -yaw * horizontal);
        tilt += pitch * vertical;
        tilt = Mathf.Clamp(tilt, -60f, 60f);
        // Negated so positive vertical input raises the nose under Unity's Euler convention.
        eulerAngleVelocity.x = -tilt;

        Quaternion deltaRotation = Quaternion.Euler(eulerAngleVelocity);

        // Easing at 4 times deltaTime smooths the turn. The camera follows the craft's rotation at
        // half that rate, so it trails slightly behind.
        transform.rotation = Quaternion.Lerp(transform.rotation, deltaRotation, 4 * Time.deltaTime);
        CameraManager.singelton.transform.rotation = Quaternion.Lerp(CameraManager.singelton.transform.rotation, transform.rotation, 2 * Time.deltaTime);
    }

    private void FixedUpdate()
    {
        // VelocityChange adds speed to the velocity each fixed step regardless of mass, so any
        // limit on top speed has to come from the Rigidbody's drag.
        m_Rigibody.AddForce(transform.forward * speed, ForceMode.VelocityChange);
    }

    public void Die()
    {
        // Disabling the script runs OnDisable, which releases the camera, restores the crosshair
        // and stops the health coroutine.
        this.enabled = false;
        GameManager.Instance.GameStatus = "Loose";
        LevelManager.Instance.OnLevelCheck();
    }

    public void Revive()
    {

    }
}
