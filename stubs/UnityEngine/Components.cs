// Stand-in for the Unity engine's built-in components that the game's scripts use: UI (Text, Image,
// Button, CanvasGroup), ParticleSystem, AudioSource and AudioClip, Camera, Renderer, RaycastHit and
// NavMeshAgent. Nothing is drawn or heard: each keeps the state the scripts set and read.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play(bool withChildren = true) => Set(true, withChildren);

        public void Stop(bool withChildren = true) => Set(false, withChildren);

        void Set(bool playing, bool withChildren)
        {
            foreach (ParticleSystem system in withChildren ? Host.Subtree(gameObject).SelectMany(g => g.components).OfType<ParticleSystem>() : new[] { this })
            {
                system.isPlaying = playing;
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>
    /// Play and Stop drive the source's own clip; a one-shot keeps it playing for the clip's length
    /// in real time.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        bool playing;
        float oneShotEnd;

        public bool isPlaying => playing || Time.realtimeSinceStartup < oneShotEnd;

        public void Play() => playing = true;

        public void Stop()
        {
            playing = false;
            oneShotEnd = 0f;
        }

        public void PlayOneShot(AudioClip clip)
        {
            oneShotEnd = Math.Max(oneShotEnd, Time.realtimeSinceStartup + clip.length);
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
    }

    public class Renderer : Component { }

    public struct RaycastHit { }
}

namespace UnityEngine.AI
{
    /// <summary>
    /// Walks its object straight to the destination while enabled; there is no mesh to path on.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        const float speed = 3.5f;

        public Vector3 destination { get; private set; }
        bool hasPath;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        void Update()
        {
            if (hasPath)
            {
                transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
            }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// alpha is the rendered alpha that CrossFadeAlpha fades (Unity keeps it on the canvas renderer).
    /// </summary>
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public float alpha { get; private set; } = 1f;
        int fades;

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fades++;
            if (duration <= 0f || !gameObject.activeInHierarchy)
            {
                this.alpha = alpha;
                return;
            }
            StartCoroutine(Fade(fades, this.alpha, alpha, duration, ignoreTimeScale));
        }

        IEnumerator Fade(int fade, float from, float to, float duration, bool ignoreTimeScale)
        {
            for (float passed = 0f; passed < duration;)
            {
                yield return null;
                if (fade != fades)
                {
                    yield break;
                }
                passed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                alpha = Mathf.Lerp(from, to, passed / duration);
            }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        float fill = 1f;

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp(value, 0f, 1f);
        }
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class CanvasGroup : Behaviour
    {
        float groupAlpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;

        public float alpha
        {
            get => groupAlpha;
            set => groupAlpha = Mathf.Clamp(value, 0f, 1f);
        }
    }
}
