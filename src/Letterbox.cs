/*
 * Keeps this object's camera at aspectWidth:aspectHeight by shrinking and centring its viewport
 * rect. A static background camera, created on first use and shared by every Letterbox, fills the
 * uncovered bars with letterboxColour. The rect is only recomputed when the screen size changes.
 */
using UnityEngine;

public class Letterbox : MonoBehaviour
{
    static Camera _letterboxCamera;
    /// <summary>
    /// Last screen size applied; both start at 0, so the first call computes a rect.
    /// </summary>
    float _w, _h;

    public float aspectWidth = 16;
    public float aspectHeight = 9;
    public Color letterboxColour = Color.black;

    public Camera letterboxCamera
    {
        get
        {
            ValidateLetterboxCamera();
            return _letterboxCamera;
        }
    }

    void Start()
    {
        ApplyLetterbox();
    }

    void Update()
    {
        ApplyLetterbox();
    }

    void ApplyLetterbox()
    {
        var width = (float)Screen.width;
        var height = (float)Screen.height;
        if (_w == width && _h == height)
            return;
        var wRatio = aspectWidth / aspectHeight;
        var hRatio = aspectHeight / aspectWidth;
        // is window too tall for width?
        float nH = wRatio * height;
        // is window too wide for height?
        float nW = hRatio * width;

        // Too wide, so bars go at the sides: at 2560x1080 and 16:9, nH is 1920 and the rect spans
        // x 0.125 to 0.875.
        if (width > nH)
        {
            camera.rect = new Rect(
                (1f - nH / width) * 0.5f, 0,
                nH / width, 1
            );
            EnableLetterboxCamera(true);
        }
        else if (height > nW)
        {
            // Too tall, so bars go at top and bottom: at 1920x1200, nW is 1080, giving y 0.05 and
            // height 0.9.
            camera.rect = new Rect(
                0, (1f - nW / height) * 0.5f,
                1, nW / height
            );
            EnableLetterboxCamera(true);
        }
        else
        {
            camera.rect = new Rect(0, 0, 1, 1);
            EnableLetterboxCamera(false);
        }
        _w = width;
        _h = height;
    }

    void EnableLetterboxCamera(bool argEnable)
    {
        letterboxCamera.backgroundColor = letterboxColour;
        letterboxCamera.enabled = argEnable;
    }

    void ValidateLetterboxCamera()
    {
        if (_letterboxCamera == null)
        {
            _letterboxCamera = new GameObject("letterboxCamera")
                { transform = { parent = transform.parent } }.AddComponent<Camera>();
            _letterboxCamera.near = 0.1f;
            _letterboxCamera.far = 0.2f;
            // Renders no layers at depth -50, so it only clears to the colour behind other
            // cameras.
            _letterboxCamera.cullingMask = 0;
            _letterboxCamera.depth = -50;
            _letterboxCamera.clearFlags = CameraClearFlags.Color;
        }
    }
}
