// Stand-in for the TouchScript asset (TouchScript.Gestures): gestures raise their events only when the host calls them
// (Tap, Press, Release, LongPress, TransformGesture.Begin/Move/End/Drag), as a finger on the screen would.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class Gesture : MonoBehaviour
    {
        public Vector2 ScreenPosition { get; protected set; }
        protected bool Live { get { return this != null && isActiveAndEnabled; } }
        protected void Raise(EventHandler<EventArgs> handler, Vector2 pos)
        {
            if (!Live) return;
            ScreenPosition = pos;
            handler?.Invoke(this, EventArgs.Empty);
        }
    }

    public class TapGesture : Gesture
    {
        public event EventHandler<EventArgs> Tapped;
        public void Tap(Vector2 screenPosition = default(Vector2)) { Raise(Tapped, screenPosition); }
    }

    public class PressGesture : Gesture
    {
        public event EventHandler<EventArgs> Pressed;
        public void Press(Vector2 screenPosition = default(Vector2)) { Raise(Pressed, screenPosition); }
    }

    public class ReleaseGesture : Gesture
    {
        public event EventHandler<EventArgs> Released;
        public void Release(Vector2 screenPosition = default(Vector2)) { Raise(Released, screenPosition); }
    }

    public class LongPressGesture : Gesture
    {
        public event EventHandler<EventArgs> LongPressed;
        public void LongPress(Vector2 screenPosition = default(Vector2)) { Raise(LongPressed, screenPosition); }
    }

    public class TransformGesture : Gesture
    {
        public event EventHandler<EventArgs> TransformStarted;
        public event EventHandler<EventArgs> Transformed;
        public event EventHandler<EventArgs> TransformCompleted;
        /// <summary>
        /// Only DeltaScale is given. The real TransformGesture also reports DeltaPosition and
        /// DeltaRotation.
        /// </summary>
        public float DeltaScale { get; private set; } = 1f;

        /// <summary>
        /// Begin, Move, End and Drag have no TouchScript counterpart. There, touches raise these
        /// events.
        /// </summary>
        public void Begin(Vector2 screenPosition)
        {
            DeltaScale = 1f;
            Raise(TransformStarted, screenPosition);
        }
        public void Move(Vector2 screenPosition, float deltaScale = 1f)
        {
            DeltaScale = deltaScale;
            Raise(Transformed, screenPosition);
        }
        public void End()
        {
            DeltaScale = 1f;
            Raise(TransformCompleted, ScreenPosition);
        }
        // a drag by `delta` pixels starting on this object's screen position
        public void Drag(Vector2 delta)
        {
            Vector2 from = Camera.main.WorldToScreenPoint(transform.position);
            Drag(from, from + delta);
        }
        // a drag from one screen point to another over `steps` frames
        public void Drag(Vector2 from, Vector2 to, int steps = 5)
        {
            Begin(from);
            for (int i = 1; i <= steps; i++)
            {
                UnityHost.Step();
                Move(Vector2.Lerp(from, to, (float)i / steps));
            }
            End();
        }
    }
}
