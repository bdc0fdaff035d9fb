// Replacement for the mini map plug-in: the map keeps itself over its target, and an item can be
// taken off the map.
using UnityEngine;

public class bl_MiniMap : MonoBehaviour
{
    public GameObject m_Target;
    public float height = 50;

    void LateUpdate()
    {
        if (m_Target != null) transform.position = m_Target.transform.position + Vector3.up * height;
    }
}

public class bl_MiniMapItem : MonoBehaviour
{
    public bool onMap = true;

    /// <summary>Removes the item from the map.</summary>
    public void DestroyItem(bool inmediate)
    {
        onMap = false;
    }
}
