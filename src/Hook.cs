/*
 * Couples a trailer's joint to the truck's rigidbody, which is found on a parent, or frees it, and
 * raises the static OnAttatchTrigger event with the new state after each change. The C key
 * uncouples, and entering a trigger tagged Tanker couples again. Each frame the progress text
 * shows a reattach prompt while the trailer is free. Die marks the game lost and asks the level
 * manager to check the level.
 */
using UnityEngine;
using System.Collections;
using BravoBex;

public class Hook : MonoBehaviour, IKillable
{
    public ConfigurableJoint trailerJoint;
    private Rigidbody truckRigidbody;
    public delegate void AttatchTrigger(bool state);
    public static event AttatchTrigger OnAttatchTrigger;

    public bool attatched = true;

    void Awake()
    {
        truckRigidbody = GetComponentInParent<Rigidbody>();
    }
    void OnEnable()
    {
    }
    void OnDisable()
    {
     }
    
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
            Dettatch();
        // This runs every frame, so it overwrites any other text put in the progress label.
        if (!attatched)
            LevelManager.Instance.Game_Elements.PragressText.text = "Attach The Truck Back To The Trailer";
        else
            LevelManager.Instance.Game_Elements.PragressText.text =string.Empty;
        
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Tanker"))
            Attatch();
    }
    public void Attatch()
    {
        if (attatched)
            return;
        
        trailerJoint.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        trailerJoint.connectedBody = truckRigidbody;
        attatched = true;
        if (OnAttatchTrigger != null)
            OnAttatchTrigger(attatched);
    }
    public void Dettatch()
    {
        if (!attatched)
            return;

        Debug.Log("Dettatch");
        // Freezes the free trailer's rotation about X while no body holds its joint.
        trailerJoint.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX;
        trailerJoint.connectedBody = null;
        attatched = false;
        if (OnAttatchTrigger != null)
            OnAttatchTrigger(attatched);
    }

    public void Die()
    {
        GameManager.Instance.GameStatus = "Loose";

        LevelManager.Instance.OnLevelCheck();
    }

    public void Revive()
    {

    }

    /// <summary>
    /// Adds 3 health every half second while health is below the starting value, so it can pass
    /// that value: 98 of 100 becomes 101.
    /// </summary>
    IEnumerator RestoreHealth()
    {
        while (Character.Instance.myHealth.CurrentHealth < Character.Instance.myHealth.StartingHealth)
        {
            yield return new WaitForSeconds(0.5f);
            Character.Instance.myHealth.CurrentHealth += 3f;
            Character.Instance.healthSlider.value = Character.Instance.myHealth.CurrentHealth;
        }

    }
    
}
