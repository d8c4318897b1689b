/*
 * Gives one camera its own fog by swapping values into Unity's global RenderSettings just before
 * that camera renders and putting the previous values back right after. OnPreRender stores the
 * current scene fog in the private fields and then writes the public ones. OnPostRender writes the
 * stored values back, so other cameras and the scene keep their own fog. The two callbacks must
 * run as a pair on the same camera.
 */
using UnityEngine;

[ExecuteInEditMode()]
[AddComponentMenu("DorreFen Toolkit/Camera/Camera Fog")]
public class CameraFog : MonoBehaviour
{
    public bool     fog;
    public float    fogDensity;
    public float    fogStartDistance;
    public float    fogEndDistance;
    public Color    fogColour;
    public FogMode  fogMode;

    /// <summary>
    /// Hold the scene's global fog during this camera's render and are meaningful only between
    /// OnPreRender and OnPostRender.
    /// </summary>
    private bool     _fog;
    private float    _fogDensity;
    private float    _fogStartDistance;
    private float    _fogEndDistance;
    private Color    _fogColour;
    private FogMode  _fogMode;

    /// <summary>
    /// Seeds the per-camera settings from the scene's current fog, so adding the component changes
    /// nothing until the values are edited.
    /// </summary>
    private void Reset()
    {
        fog = RenderSettings.fog;
        fogColour = RenderSettings.fogColor;
        fogDensity = RenderSettings.fogDensity;
        fogStartDistance = RenderSettings.fogStartDistance;
        fogMode = RenderSettings.fogMode;
        fogEndDistance = RenderSettings.fogEndDistance;
    }
    
    private void OnPreRender()
    {
        _fog                    = RenderSettings.fog;
        _fogColour              = RenderSettings.fogColor;
        _fogDensity             = RenderSettings.fogDensity;
        _fogStartDistance       = RenderSettings.fogStartDistance;
        _fogMode                = RenderSettings.fogMode;
        _fogEndDistance         = RenderSettings.fogEndDistance;

        RenderSettings.fog                  = fog;
        RenderSettings.fogColor             = fogColour;
        RenderSettings.fogDensity           = fogDensity;
        RenderSettings.fogMode              = fogMode;
        RenderSettings.fogStartDistance     = fogStartDistance;
        RenderSettings.fogEndDistance       = fogEndDistance;
    }

    private void OnPostRender()
    {
        RenderSettings.fog                  = _fog;
        RenderSettings.fogColor             = _fogColour;
        RenderSettings.fogDensity           = _fogDensity;
        RenderSettings.fogMode              = _fogMode;
        RenderSettings.fogStartDistance     = _fogStartDistance;
        RenderSettings.fogEndDistance       = _fogEndDistance;
    }
}
