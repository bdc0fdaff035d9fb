/*
 * Data assets made from the asset menu. IKPositions holds a position and rotation pair. Weapon
 * holds one gun's id, type, firing and ammo values, prefab, hand IK targets, grip rotation and
 * recoil curves.
 */
using UnityEngine;

namespace FENRARA
{
    [CreateAssetMenu(menuName = "Weapons/IKPositions")]
    public class IKPositions : ScriptableObject
    {
        public Vector3 pos;
        public Vector3 rot;
    }

    [CreateAssetMenu(menuName = "Weapons/Weapon Data")]
    public class Weapon : ScriptableObject
    {
        public string id;
        public int weaponType;

        /// <summary>
        /// Minimum seconds between shots, compared against the controller's attack timer.
        /// </summary>
        public float fireRate = 0.1f;
        public int magazineAmmo = 30;
        public int maxAmmo = 60;
        public float recoilSpeed;
        public GameObject gunPrefab;

        public IKPositions m_h_IK;
        public IKPositions o_h_IK;
        public Vector3 startRot_atHand;
        public AnimationCurve recoilY;
        public AnimationCurve recoilZ;
    }
}
