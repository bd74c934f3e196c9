// Stand-in for Unity (UnityEngine): built-in components (Camera, Canvas, Animator, AudioSource, renderers, colliders, ...). No real drawing or sound.
using System;

namespace UnityEngine
{
    // the stand-in's camera maps world to screen without perspective:
    // screen = (world.x - camera.x + Screen.width / 2, world.y - camera.y + Screen.height / 2, world.z - camera.z)
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                var go = GameObject.FindGameObjectWithTag("MainCamera");
                var cam = go != null ? go.GetComponent<Camera>() : null;
                if (cam == null)
                {
                    // a scene without a camera gets one, as the default scene of the Unity editor has
                    go = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
                    go.transform.position = new Vector3(0, 0, -10);
                    cam = go.GetComponent<Camera>();
                }
                return cam;
            }
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(p.x - c.x + Screen.width / 2f, p.y - c.y + Screen.height / 2f, p.z - c.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(p.x + c.x - Screen.width / 2f, p.y + c.y - Screen.height / 2f, p.z + c.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public float planeDistance = 100f;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam != null ? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - cam.transform.position.z))
                                        : new Vector3(screenPoint.x, screenPoint.y, 0);
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    // states last one second: normalizedTime counts from the last SetTrigger/SetBool
    public class Animator : Behaviour
    {
        float triggerTime;
        public void SetTrigger(string name) { triggerTime = Time.time; }
        public void SetBool(string name, bool value) { triggerTime = Time.time; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = Time.time - triggerTime };
        }
    }

    // no sound: a clip "plays" for one second (or until stopped when looping)
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool playing;
        float startTime;
        public bool isPlaying { get { return playing && (loop || Time.time - startTime < 1f); } }
        public void Play() { playing = clip != null; startTime = Time.time; }
        public void Stop() { playing = false; }
    }

    // plays on creation (play on awake) for one second
    public class ParticleSystem : Component
    {
        [NoCopy] float startTime = Time.time;
        [NoCopy] bool playing = true;
        public void Play() { playing = true; startTime = Time.time; }
        public void Stop() { playing = false; }
        public bool IsAlive(bool withChildren = true) { return playing && Time.time - startTime < 1f; }
    }

    public class Renderer : Component
    {
        Material mat;
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D { }

    public class TextMesh : Component
    {
        public string text = "";
    }
}
