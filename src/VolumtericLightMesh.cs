/*
 * Shows a visible beam for a spot light by rebuilding a pyramid mesh each frame, in the editor as
 * well as in play. Start forces the light to spot type. Update regenerates the vertices, colours
 * and triangles from the light's current range, angle and colour and assigns the mesh to the
 * MeshFilter.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(Light))]
public class VolumtericLightMesh : MonoBehaviour
{
    MeshFilter filter;
    Light _light;
    Mesh _mesh;
    public float maxOpacity = .25f;

    void Start()
    {
        filter = GetComponent<MeshFilter>();
        _light = GetComponent<Light>();

        if (_light.type != LightType.Spot)
            _light.type = LightType.Spot;
    }

    Mesh BuildMesh()
    {
        if (_mesh == null) _mesh = new Mesh();

        // Half-width of the far square is tan(half the spot angle) times the range, so 90 degrees
        // with range 10 gives tan 45° × 10 = 10.
        float size = Mathf.Tan(_light.spotAngle * Mathf.Deg2Rad * 0.5f) * _light.range;

        _mesh.vertices = new Vector3[] {
            Vector3.zero,
            new Vector3(size, size, _light.range),
            new Vector3(-size, size, _light.range),
            new Vector3(-size, -size, _light.range),
            new Vector3(size, -size, _light.range)
        };

        // Only the apex keeps alpha, scaled by maxOpacity, and the four far corners get zero, so
        // vertex alpha falls from the light toward the end of its range.
        _mesh.colors = new Color[] {
            new Color(_light.color.r, _light.color.g, _light.color.b, _light.color.a * maxOpacity),
            new Color(_light.color.r, _light.color.g, _light.color.b, _light.color.a * 0),
            new Color(_light.color.r, _light.color.g, _light.color.b, _light.color.a * 0),
            new Color(_light.color.r, _light.color.g, _light.color.b, _light.color.a * 0),
            new Color(_light.color.r, _light.color.g, _light.color.b, _light.color.a * 0)
        };

        // Four triangles fan from the apex through each pair of neighbouring far corners to form
        // the pyramid's sides, and the far face stays open.
        _mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 1 };

        return _mesh;
    }

    void Update()
    {
        // The one mesh is refilled every frame so range, angle and colour changes show at once.
        _mesh = BuildMesh();

        filter.mesh = _mesh;
    }
}
