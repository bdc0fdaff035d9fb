using UnityEngine;

/// <summary>
/// The range enemy's gun: a hit-scan shot from chest height along its forward that damages an
/// IDamageable, no more often than once per fireRate seconds.
/// </summary>
public class GunScript : MonoBehaviour
{
    public float damage = 10f;
    public float fireRate = 0.5f;
    public float range = 50f;
    float nextFire;

    public void Shoot()
    {
        if (Time.time < nextFire)
            return;
        nextFire = Time.time + fireRate;

        Ray ray = new Ray(transform.position + Vector3.up, transform.forward);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, range))
        {
            IDamageable damageable = hit.collider.GetComponentInParent<IDamageable>();
            if (damageable != null)
                damageable.TakeDamage(damage);
        }
    }
}
