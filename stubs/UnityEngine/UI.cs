// Stand-in for the Unity engine: the UI types. A cross-fade tweens the CanvasRenderer's colour frame by frame.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        Color color = Color.white;

        public void SetColor(Color value) => color = value;
        public Color GetColor() => color;
        public void SetAlpha(float alpha) => color.a = alpha;
        public float GetAlpha() => color.a;
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        Coroutine tween;

        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) =>
            CrossFade(targetColor, duration, ignoreTimeScale, true, useAlpha);

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) =>
            CrossFade(new Color(0, 0, 0, alpha), duration, ignoreTimeScale, false, true);

        /// <summary>
        /// Unlike Unity, which sets the target colour at once on an object that is inactive in the
        /// hierarchy, this stub always starts the tween.
        /// </summary>
        void CrossFade(Color target, float duration, bool ignoreTimeScale, bool useRGB, bool useAlpha)
        {
            // A new fade replaces the one running.
            Engine.Stop(tween);
            Color from = canvasRenderer.GetColor(), to = from;
            if (useRGB) (to.r, to.g, to.b) = (target.r, target.g, target.b);
            if (useAlpha) to.a = target.a;
            tween = StartCoroutine(Tween(from, to, duration, ignoreTimeScale));
        }

        IEnumerator Tween(Color from, Color to, float duration, bool ignoreTimeScale)
        {
            for (float elapsed = 0; elapsed < duration; )
            {
                yield return null;
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                canvasRenderer.SetColor(Color.Lerp(from, to, elapsed / duration));
            }
            canvasRenderer.SetColor(to);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture;

        public void SetNativeSize() => GetComponent<RectTransform>().sizeDelta = new Vector2(texture.width, texture.height);
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    /// <summary>
    /// Holds Unity's default values but no behaviour: nothing here computes scaleFactor from the
    /// screen, whereas Unity's CanvasScaler recomputes it every update.
    /// </summary>
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float scaleFactor = 1;
    }
}
