/*
 * Keeps per-session weapon state apart from the shared Weapon assets. WeaponToRunTimeWeapons
 * builds a record and registers it in the list. RemoveRunTimeWeapon destroys the record's spawned
 * model and unregisters it. Init empties the list.
 */
using UnityEngine;

namespace FENRARA
{
    [CreateAssetMenu(menuName = "Single Instances/Runtime References")]
    public class RunTimeReferences : ScriptableObject
    {
        public System.Collections.Generic.List<RunTimeWeapons> runtime_weapons = new System.Collections.Generic.List<RunTimeWeapons>();

        public void Init()
        {
            runtime_weapons.Clear();
        }

        /// <summary>
        /// w must not be null, because its ammo fields are read at once.
        /// </summary>
        public RunTimeWeapons WeaponToRunTimeWeapons(Weapon w)
        {
            RunTimeWeapons rw = new RunTimeWeapons();
            rw.weaponActual = w;
            // Example: a Weapon with magazineAmmo 30 and maxAmmo 60 starts with curAmmo 30 and
            // curCarrying 60.
            rw.curAmmo = w.magazineAmmo;
            rw.curCarrying = w.maxAmmo;

            runtime_weapons.Add(rw);
            return rw;
        }

        public void RemoveRunTimeWeapon(RunTimeWeapons rw)
        {
            if (rw.modelInstance)
                Destroy(rw.modelInstance);

            if (runtime_weapons.Contains(rw))
            {
                runtime_weapons.Remove(rw);
            }
        }
    }

    [System.Serializable]
    public class RunTimeWeapons
    {
        public GameObject modelInstance;
        public int curAmmo;
        public int curCarrying;
        public WeaponHook wHook;
        public Weapon weaponActual;
    }
}
