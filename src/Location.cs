/*
 * Holds a place as a 3D point, a 2D point or a zone, each exposed read-only. Each constructor sets
 * only its own value and leaves the other two at zero or None.
 */
using UnityEngine;

public class Location : MonoBehaviour
{
    public enum ZoneTypes
    {
        A,
        B,
        C,
        /// <summary>
        /// This is the zone a location gets when it is built from coordinates.
        /// </summary>
        None
    
    }

    Vector3 worldCord3D;
    Vector2 worldCord2D;
    ZoneTypes zone;

    public Location(Vector3 cord3d)
    {
        worldCord3D = cord3d;
        worldCord2D = Vector2.zero;
        zone = ZoneTypes.None;
    }


    public Location (Vector2 cords2D)
    {
        worldCord3D = Vector3.zero;
        worldCord2D = cords2D;
        zone = ZoneTypes.None;
    }

    public Location(ZoneTypes zone)
    {
        worldCord3D = Vector3.zero;
        worldCord2D = Vector2.zero;
        this.zone = zone;
    }

    public Vector3 WorldCord3D
    {
        get
        {
            return worldCord3D;
        }
    }

    public Vector2 WorldCord2D
    {
        get
        {
            return worldCord2D;
        }
    }

    public ZoneTypes Zone
    {
        get
        {
            return zone;
        }
    }

}
