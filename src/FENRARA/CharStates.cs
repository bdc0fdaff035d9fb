/*
 * Enumerates five states: normal, onAir, cover, Vaulting and flying.
 */
namespace FENRARA
{
    public enum CharStates
    {
        normal,
        onAir,
        cover,
        Vaulting,
        flying
    }
}
