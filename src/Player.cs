/*
 * Holds the player's resource counts, tool and home flags and sound clips. Start fetches the
 * Health component and, after half a second, invokes GetHammerAndHome by name.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;


public class Player : MonoBehaviour
{
    public int appleCount;
    public int stoneCount;
    public int woodCount;
    public bool hasHammer;
    public bool hasHome;
    public AudioClip footStepSound;
    public AudioClip hitSound;
    public AudioClip playerDeath;
  
    [SerializeField]
    GameObject Axe;

    static Player _instance;
    

    private Health playerHealth;
    public static Player Instance;


    void OnEnable()
    {
    }
  
    void OnDisable()
    {
     }

    void Start()
    {
        playerHealth = GetComponent<Health>();
        Invoke("GetHammerAndHome", 0.5f);
      
    }



}
