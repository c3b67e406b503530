/*
 * Fades the screen by drawing a full-screen black rectangle with the immediate-mode GUI, its alpha
 * moving from startAlpha to endAlpha. CreateFadeIn or CreateFadeOut adds the component to the main
 * camera and calls an Init method to set the direction. OnGUI then advances the fade and calls
 * doneCallback once the end alpha is reached. All instances share one static 1x1 texture and style
 * for drawing.
 */
using UnityEngine;

public class FadeScreenManager : MonoBehaviour {

    public static FadeScreenManager Instance;
    private static Texture2D _staticRectTexture;
    private static GUIStyle _staticRectStyle;

    private float startAlpha;
    private float endAlpha;
    private float tempAlpha;
    public System.Action doneCallback;
    private bool isDone;

    private float lerpTime;

    private FadeEffect fadeType;

    void Awake() {
        Instance = this;
    }
    void OnDestroy() {
        Instance = null;
    }

    public void InitFadeIn() {
        startAlpha = 1;
        endAlpha = 0;
        fadeType = FadeEffect.FadeIn;
    }

    public void InitFadeOut() {
        startAlpha = 0;
        endAlpha = 1;
        fadeType = FadeEffect.FadeOut;
    }

    void OnGUI() {

        // lerpTime counts seconds, once a frame on the repaint event, and Lerp clamps it to 0..1,
        // so a fade lasts about one second from the first OnGUI call.
        if (Event.current.type == EventType.Repaint) {
            lerpTime += Time.deltaTime;
        }
        // Lerp clamps its t argument. With startAlpha 1 and endAlpha 0, a lerpTime of 0.25 gives
        // alpha 0.75, and any lerpTime of 1 or more gives exactly 0.
        tempAlpha = Mathf.Lerp(startAlpha, endAlpha, lerpTime);
        GUIDrawRect(new Rect(0, 0, Screen.width, Screen.height), new Color(0, 0, 0, tempAlpha));
        switch (fadeType) {
            case FadeEffect.FadeIn:
                // isDone is set only when a callback exists, so without one this test passes again
                // on every call but does nothing.
                if (!isDone && tempAlpha <= endAlpha) {
                    if (doneCallback != null) {
                        isDone = true;
                        doneCallback();
                    }
                }
                break;
            case FadeEffect.FadeOut:
                if (!isDone && tempAlpha >= endAlpha) {
                    if (doneCallback != null) {
                        isDone = true;
                        doneCallback();
                    }
                }
                break;
        }
    }

    public static void GUIDrawRect(Rect position, Color color) {
        if (_staticRectTexture == null) {
            _staticRectTexture = new Texture2D(1, 1);
        }

        if (_staticRectStyle == null) {
            _staticRectStyle = new GUIStyle();
        }

        // The single pixel is recoloured on every draw, and Apply uploads the change before the
        // box uses it as its background.
        _staticRectTexture.SetPixel(0, 0, color);
        _staticRectTexture.Apply();

        _staticRectStyle.normal.background = _staticRectTexture;
        GUI.Box(position, GUIContent.none, _staticRectStyle);
    }

    public static void CreateFadeIn(System.Action callback = null) {
        var fsm = Camera.main.gameObject.AddComponent<FadeScreenManager>();
        fsm.InitFadeIn();
        // Fade-in removes its own component after the caller's callback, so the now transparent
        // overlay stops drawing.
        fsm.doneCallback = () => {
            if (callback != null) {
                callback();
            }
            Destroy(fsm);
        };
    }

    public static void CreateFadeOut(System.Action callback = null) {
        var fsm = Camera.main.gameObject.AddComponent<FadeScreenManager>();
        fsm.InitFadeOut();
        // Fade-out keeps the component, so after the callback runs the rectangle keeps drawing at
        // full black.
        fsm.doneCallback = callback;
    }
}
