/// <summary>
/// Something that weapons can damage.
/// </summary>
public interface IDamageable
{
    void TakeDamage(float damageAmount);
    float StartingHealth { get; }
    float CurrentHealth { get; }
}
