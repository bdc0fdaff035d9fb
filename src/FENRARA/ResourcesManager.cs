/*
 * Asset that indexes the weapon assets by id. Init resets the runtime weapon records and fills the
 * index, and it must run before GetWeapon, which otherwise finds nothing and returns null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FENRARA
{
    [CreateAssetMenu(menuName = "Single Instances/Resources")]
    public class ResourcesManager : ScriptableObject
    {
        public RunTimeReferences runTime;
        public Weapon[] all_Weapons; 
        public Dictionary<string, int> w_dict = new Dictionary<string, int>();

        public void Init()
        {
            runTime.Init();
            for (int i = 0; i < all_Weapons.Length; i++)
            {
                // If two weapons share an id, the first array entry wins, and skipping the later
                // ones keeps Add from throwing.
                if (w_dict.ContainsKey(all_Weapons[i].id))
                    continue;

                w_dict.Add(all_Weapons[i].id, i);
            }
        }

        public Weapon GetWeapon(string id)
        {
            Weapon retval = null;
            int index = -1;
            if(w_dict.TryGetValue(id, out index))
            {
                retval = all_Weapons[index];
            }
           return retval;
        }
    }
}
