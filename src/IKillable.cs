/// <summary>
/// Something that can be killed; Health hands its death to the first one below it.
/// </summary>
public interface IKillable
{
    void Die();
}
