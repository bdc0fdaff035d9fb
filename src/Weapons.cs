/*
 * Fires along a given direction. It aims and plays the shot particles and casts a ray up to 100
 * units. On a hit it damages any IDamageable on the hit collider or its parents and shows that
 * target's health on the enemy slider. It also sets the particle lifetime so the particles travel
 * just as far as the hit point.
 */
using UnityEngine;

public class Weapons : MonoBehaviour
{
    public float power;
    public float fireRate;
    public float bulletLife;
    public ParticleSystem shootEffect;
    float timer;

    Character playerHolder;
    LineRenderer laserLine;
    void Start()
    {
        playerHolder = GetComponentInParent<Character>();
        laserLine = GetComponent<LineRenderer>();
    }

    void Update()
    {

    }

    public void Shoot(Vector3 direction)
    {
        shootEffect.transform.position = transform.position;
        shootEffect.transform.rotation = Quaternion.LookRotation(direction);
        if (shootEffect.isPlaying) { shootEffect.Stop(); }
        shootEffect.Play();
        SoundManager.Instance.PlayEffect(SoundManager.Instance.fireSound);
        Ray ray = new Ray(transform.position, direction);
        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo, 100))
        {
            float life = bulletLife;
            // Searching parents lets hits on child colliders reach the damageable root.
            IDamageable damageable = hitInfo.collider.GetComponentInParent<IDamageable>();
            float speed = shootEffect.main.startSpeed.constant;
            float distance = (hitInfo.point - transform.position).magnitude;
            // Travel time at the particles' start speed. For example, a hit 30 units away at speed
            // 60 gives a lifetime of 0.5 s.
            life = distance / speed;
            if (damageable != null)
            {
                damageable.TakeDamage(power);
                FENRARA.EnemyAIController.Instance.enemyHealthSlider.maxValue = damageable.StartingHealth;
                FENRARA.EnemyAIController.Instance.enemyHealthSlider.value = damageable.CurrentHealth;
            }

            // This is applied only on a hit, so after a miss the lifetime keeps whatever value the
            // last hit set.
            ParticleSystem.MainModule main = shootEffect.main;
            main.startLifetimeMultiplier = life;
             

        }
        timer = 0;

    }
}
