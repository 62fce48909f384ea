/*
 * At Start, sets up a backdrop with a random material and scales it to fill the orthographic
 * camera height and 1.2 times the view width. Glow is driven by shader keywords and floats written
 * through property setters that keep fields and material in step. While glow is on, Update scrolls
 * a texture offset. Turning glow off fades a factor from 1 to 0, after which the glow is disabled.
 */
using DG.Tweening;
using UnityEngine;

public class TableController : MonoBehaviour
{
    public Material[] materials;
    
    private const float GlowAnimationSpeed = 0.5f;
    private const float GlowFadeOutSpeed = 5f;
    private const string GlowOnShaderKeyword = "GLOW_ON";
    private const string GlowFactorOnShaderKeyword = "GLOW_FACTOR_ON";

    private MeshRenderer _meshRenderer;
    private int GlowTexOffsetPropertyId;
    private int GlowFactorPropertyId;
    
    private MeshRenderer MeshRenderer {
        get {
            if (_meshRenderer == null) {
                _meshRenderer = GetComponent<MeshRenderer>();
            }
            return _meshRenderer;
        }
    }

    private bool _glowEnabled;
    private bool GlowEnabled {
        get { return _glowEnabled; }
        set {
            _glowEnabled = value;
            if (value) {
                MeshRenderer.material.EnableKeyword(GlowOnShaderKeyword);
                
            } else {
                MeshRenderer.material.DisableKeyword(GlowOnShaderKeyword);
            }
        }
    }

    private bool _fadingGlow;
    private bool FadingGlow {
        get { return _fadingGlow; }
        set {
            _fadingGlow = value;
            if (value) {
                MeshRenderer.material.EnableKeyword(GlowFactorOnShaderKeyword);
            } else {
                MeshRenderer.material.DisableKeyword(GlowFactorOnShaderKeyword);
            }
        }
    }

    private float _glowOffset;
    private float GlowOffset {
        get { return _glowOffset; }
        set {
            _glowOffset = value;
            MeshRenderer.material.SetFloat(GlowTexOffsetPropertyId, value);
        }
    }

    private float _glowFactor;
    private float GlowFactor {
        get { return _glowFactor; }
        set {
            _glowFactor = value;
            MeshRenderer.material.SetFloat(GlowFactorPropertyId, value);
        }
    }

    // Use this for initialization
    void Start () {
        // The material must be assigned first so that later keyword and float writes target it.
        // Range's exclusive upper bound gives indices 0 to 2 for three materials.
        MeshRenderer.material = materials[Random.Range(0, materials.Length)];
        GlowTexOffsetPropertyId = Shader.PropertyToID("_GlowTexOffset");
        GlowFactorPropertyId = Shader.PropertyToID("_GlowFactor");
        // This leaves GLOW_FACTOR_ON disabled on the newly assigned material.
        if (!FadingGlow) {
            FadingGlow = true;
            FadingGlow = false;
        }

        float orthographicViewHeight = Camera.main.orthographicSize * 2;
        // With orthographicSize 5 on a 1920x1080 screen, height is 10 and width is 1.2 × 10 × 1920
        // / 1080 ≈ 21.3.
        float containerWidth = 1.2f * orthographicViewHeight * Screen.width / Screen.height;
        transform.localScale = new Vector3(containerWidth, orthographicViewHeight, 0.1f);
	}

    /// <summary>
    /// Enabling cancels any fade in progress. Disabling starts a fade from factor 1 only if glow is
    /// on and not already fading; otherwise it does nothing.
    /// </summary>
    public void SetGlowState(bool enabled) {
        if (enabled) {
            GlowEnabled = true;
            FadingGlow = false;
        } else if (GlowEnabled && !FadingGlow) {
            FadingGlow = true;
            GlowFactor = 1;
        }
    }

    // Update is called once per frame
    void Update () {
	    if (GlowEnabled) {
	        GlowOffset = MathUtils.GetWrappedValue(GlowOffset + Time.deltaTime * GlowAnimationSpeed, 0f, 1f);
            if (FadingGlow) {
                // At 5 per second a fade from 1 takes 0.2 s. Max pins the value to exactly 0 so
                // the test below is reached.
                GlowFactor = Mathf.Max(0f, GlowFactor - Time.deltaTime * GlowFadeOutSpeed);
                if (GlowFactor == 0) {
                    GlowEnabled = false;
                    FadingGlow = false;
                }
            }
	    }
    }
}
