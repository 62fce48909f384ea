/*
 * Animates a Text each time its string changes after the first mesh build. Characters that are
 * equal at the same position glide to their new places. New characters that differ rise from below
 * while fading in, and old ones rise away while fading out. A coroutine advances the two factors
 * and marks the vertices dirty, and each rebuild generates both strings and blends their quads;
 * preferredWidth is replaced so that layout follows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Sliding text", 10)]
public class SlidingText : Text
{
    [Header("Animation parameters")]
    [Tooltip("Use if characters will be added at the beginning of the text, like in the case of integer numbers")]
    [SerializeField] private bool charactersAddedToBeginning;
    [SerializeField] private float animationDuration;
    [SerializeField] private AnimationCurve animationCurve;
    
    /// <summary>
    /// These hold the outgoing and incoming strings of the current or latest transition. targetText
    /// is also what each mesh build compares text with to detect a change.
    /// </summary>
    private string initialText;
    private string targetText;

    private bool initialized;
    
    private Coroutine animationCoroutine;
    /// <summary>
    /// disappearFactor follows appearFactor until the curve first reaches 1, then stays at 1. This
    /// way a curve that overshoots and settles back cannot bring departed characters back.
    /// </summary>
    private float appearFactor;
    private float disappearFactor;
    
    private List<UIVertex> initialVertices = new List<UIVertex>();
    private List<UIVertex> targetVertices = new List<UIVertex>();
    private float initialWidth = -1;
    private float targetPreferredWidth = -1;
    private float animatedPreferredWidth = -1;
    
    private UIVertex[] quad = new UIVertex[4];

    protected override void Awake() {
        base.Awake();
        initialText = targetText = text ?? string.Empty;
        animatedPreferredWidth = base.preferredWidth;
    }

    protected override void OnDisable() {
        // Deactivating stops the coroutine, so the reference is cleared to let the next mesh build
        // draw the plain text, and the width jumps to where the animation would have ended.
        if (animationCoroutine != null) {
            animatedPreferredWidth = targetPreferredWidth;
        }
        animationCoroutine = null;
        SetVerticesDirty();
        base.OnDisable();
    }

    #region Mesh generation

    /// <summary>
    /// Layout reads this animated value instead of the measured one, so parents sized by preferred
    /// width change size along with the characters.
    /// </summary>
    public override float preferredWidth {
        get { return animatedPreferredWidth; }
    }
    
    protected override void OnPopulateMesh(VertexHelper toFill) {
        if (animationCoroutine == null) { // If the animation is not triggered
            // Populate mesh normally
            base.OnPopulateMesh(toFill);
        }

        if (!this.enabled) {
            return;
        }
       
        if (animationCoroutine != null) { // If the animation is in progress
            GenerateAndApplyAnimatedVertices(toFill);
        } else if (!initialized || ((!string.IsNullOrEmpty(this.text) || !string.IsNullOrEmpty(this.targetText)) && this.text != targetText)) {
            if (!initialized) {
                initialWidth = base.preferredWidth;
                initialized = true;
            } else {
                // Store old value
                initialText = targetText;
                
                // Store new value
                targetText = this.text ?? string.Empty;
                
                // The start width is the rect's current width. This branch is skipped while an
                // animation runs, so a change made then is picked up by the first plain rebuild
                // after it ends.
                initialWidth = rectTransform.rect.width;
                // This is the width the new string needs, converted from pixels by pixelsPerUnit.
                targetPreferredWidth = cachedTextGeneratorForLayout.GetPreferredWidth(targetText, GetGenerationSettings(Vector2.zero)) / pixelsPerUnit;

                // StartCoroutine runs the first pass at once, so appearFactor is set from the
                // curve at time 0 before the blended mesh is built.
                StartAnimation();
                GenerateAndApplyAnimatedVertices(toFill);
            }
        }
    }

    /// <summary>
    /// Maps a loop counter to a string index. With the flag set, "99" changing to "100" pairs the
    /// last 9 with the last 0 and the first 9 with the middle 0, and the leading 1 only appears.
    /// </summary>
    private int GetIndexOfCharacterToProcess(string text, int indexFromZero) {
        if (charactersAddedToBeginning) {
            return text.Length - indexFromZero - 1;
        } else {
            return indexFromZero;
        }
    }
    
    private void GenerateAndApplyAnimatedVertices(VertexHelper vertexHelper) {
        // The backing field is swapped instead of text, because the text setter would mark the
        // graphic dirty again mid-build. The original value is restored after both builds.
        string currentText = m_Text;
        
        // Set text to initial text and generate
        m_Text = initialText;
        base.OnPopulateMesh(vertexHelper);
        initialVertices.Clear();
        // Character k's quad is later read as vertices 4k to 4k+3 of this build.
        for (int i = 0; i < vertexHelper.currentVertCount; i++) {
            UIVertex vertex = new UIVertex();
            vertexHelper.PopulateUIVertex(ref vertex, i);
            initialVertices.Add(vertex);
        }

        // Set text to target text and generate
        m_Text = targetText;
        base.OnPopulateMesh(vertexHelper);
        targetVertices.Clear();
        for (int i = 0; i < vertexHelper.currentVertCount; i++) {
            UIVertex vertex = new UIVertex();
            vertexHelper.PopulateUIVertex(ref vertex, i);
            targetVertices.Add(vertex);
        }
        
        // Reset text
        m_Text = currentText;

        vertexHelper.Clear();
        float invisibleOffset = rectTransform.rect.height * 1.2f; // 1.2 is hardcoded line spacing
        
        // Each position adds one quad when the characters match, and up to two otherwise (one
        // arriving, one leaving). A 20-unit-high rect gives a 24-unit offset.
        for (int i = 0, max = Mathf.Max(initialText.Length, targetText.Length); i < max; i++) {
            int initialTextIndex = GetIndexOfCharacterToProcess(initialText, i);
            int targetTextIndex = GetIndexOfCharacterToProcess(targetText, i);
            
            // If character is same, add it without animating its vertices
            if (i < initialText.Length && i < targetText.Length && initialText[initialTextIndex] == targetText[targetTextIndex]) {
                for (int j = 0; j < 4; j++) {
                    UIVertex initialVertex = initialVertices[initialTextIndex * 4 + j];
                    UIVertex targetVertex = targetVertices[targetTextIndex * 4 + j];
                    
                    // A kept character only slides from its old place to its new one, drawn with
                    // the new glyph's uv and color.
                    quad[j] = new UIVertex {
                        position = Vector3.LerpUnclamped(initialVertex.position, targetVertex.position, appearFactor), 
                        uv0 = targetVertex.uv0, 
                        uv1 = targetVertex.uv1, 
                        color = targetVertex.color, 
                        normal = targetVertex.normal, 
                        tangent = targetVertex.tangent
                    };
                }
                        
                vertexHelper.AddUIVertexQuad(quad);
            } else {
                // If no initial text or initial character is different, target character gets appear animation
                if (i >= initialText.Length || (i < targetText.Length && initialText[initialTextIndex] != targetText[targetTextIndex])) {
                    for (int j = 0; j < 4; j++) {
                        UIVertex targetVertex = targetVertices[targetTextIndex * 4 + j];
                        targetVertex.position = new Vector3(targetVertex.position.x, targetVertex.position.y + Mathf.LerpUnclamped(-invisibleOffset, 0, appearFactor), targetVertex.position.z);
                        // Alpha is scaled by the clamped factor and truncated to a byte, so at 0.5
                        // an alpha of 255 becomes 127.
                        targetVertex.color.a = (byte) (targetVertex.color.a * Mathf.Clamp01(appearFactor));
                        quad[j] = targetVertex;
                    }
                    vertexHelper.AddUIVertexQuad(quad);
                }
                
                // If target text does not have initial character or the target character is different, initial character gets disappear animation
                if (i >= targetText.Length || (i < initialText.Length && initialText[initialTextIndex] != targetText[targetTextIndex])) {
                    for (int j = 0; j < 4; j++) {
                        UIVertex initialVertex = initialVertices[initialTextIndex * 4 + j];
                        initialVertex.position = new Vector3(initialVertex.position.x, initialVertex.position.y + Mathf.LerpUnclamped(0f, invisibleOffset, disappearFactor), initialVertex.position.z);
                        initialVertex.color.a = (byte)(initialVertex.color.a * (1f - Mathf.Clamp01(disappearFactor)));
                        quad[j] = initialVertex;
                    }
                    vertexHelper.AddUIVertexQuad(quad);
                }
            }
        }
        
        // Makes layout read the animated preferredWidth again.
        SetLayoutDirty();
    }
    #endregion    
    
    #region Animation  
    
    private void StartAnimation() {
        if (animationCoroutine != null) {
            StopCoroutine(animationCoroutine);
        }
        animationCoroutine = StartCoroutine(Animation());
    }
    
    /// <summary>
    /// normTime is capped at 1, so the last pass evaluates the curve exactly at 1 and then ends the
    /// loop. With a duration of 0.5, after 0.25 s normTime is 0.5.
    /// </summary>
    private IEnumerator Animation() {
        float startTime = Time.time;
        bool appearFactorReachedOne = false;
        while (true) {
            float normTime = Mathf.Min(1, ((Time.time - startTime) / animationDuration));
            appearFactor = animationCurve.Evaluate(normTime);
            if (appearFactorReachedOne) {
                disappearFactor = 1;
            } else {
                if (appearFactor >= 1) {
                    appearFactorReachedOne = true;
                }
                disappearFactor = Mathf.Min(1, appearFactor);
            }

            animatedPreferredWidth = Mathf.LerpUnclamped(initialWidth, targetPreferredWidth, appearFactor);
            // On the synchronous first pass normTime is 0 and the code is still inside
            // OnPopulateMesh, so no dirty mark is raised.
            if (normTime > 0) {
                SetVerticesDirty();
            }
            
            if (normTime == 1) {
                break;
            }
            yield return null;
        }

        animatedPreferredWidth = targetPreferredWidth;
        animationCoroutine = null;
    }
    #endregion
}
