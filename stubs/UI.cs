// Stand-in for the engine's UI, TextMesh Pro's text and DOTween's two tweens: only what the scripts
// in src/ use, written from those callers.
using System.Linq;

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }
}

namespace UnityEngine.UI
{
    // A graphic's object carries a RectTransform.
    public class Graphic : Behaviour
    {
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}

// Imported by scripts in src/ that use nothing from them.
namespace UnityEngine.EventSystems { internal static class Imported { } }
namespace UnityEngine.UIElements { internal static class Imported { } }

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}

namespace DG.Tweening
{
    using UnityEngine;

    public static class ShortcutExtensions
    {
        // A new tween of the same property of the same target replaces the running one.
        static void Start(Object target, string kind, System.Action<float> apply, float duration)
        {
            Host.tweens.RemoveAll(t => ReferenceEquals(t.target, target) && t.kind == kind);
            Host.tweens.Add((target, kind, apply, duration, 0f));
        }

        public static void DOFieldOfView(this Camera camera, float endValue, float duration)
        {
            float from = camera.fieldOfView;
            Start(camera, "fov", t => camera.fieldOfView = from + (endValue - from) * t, duration);
        }

        public static void DOLocalRotate(this Transform transform, Vector3 endValue, float duration)
        {
            Quaternion from = transform.localRotation, to = Quaternion.Euler(endValue);
            Start(transform, "localRotate", t => transform.localRotation = Quaternion.Slerp(from, to, t), duration);
        }
    }
}
