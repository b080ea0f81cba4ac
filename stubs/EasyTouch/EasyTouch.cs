// Stand-in for HedgehogTeam EasyTouch: one finger fed by the host (Touch/Release), turned into per-frame touch events. Not the real library.
using System.Collections.Generic;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    /// <summary>What a finger did: where it is, where it started, how far it moved this frame.</summary>
    public class BaseFinger
    {
        public Vector2 position;
        public Vector2 startPosition;
        public Vector2 deltaPosition;
        /// <summary>Always false: no UI is raycast here.</summary>
        public bool isOverGui;
    }

    /// <summary>The frame's touch event. One finger only, so deltaPinch and twistAngle stay 0.</summary>
    public class Gesture : BaseFinger
    {
        public EasyTouch.EvtType type;
        public float deltaPinch;
        public float twistAngle;
    }

    /// <summary>
    /// Host API: Touch(screenPos) puts a finger down at the start of the next frame (while a
    /// finger is down it moves it there instead); Release() lifts it. Every frame (on
    /// Engine.BeforeFrame) current is a new Gesture: On_TouchStart on the first frame of a touch,
    /// On_TouchDown on each frame it is held, On_TouchUp on the frame it is lifted, then None.
    /// GetTouchCount() is 1 from the start frame through the lift frame (as Unity counts a touch
    /// in the frame it ends), else 0. A touch and a release before the same frame give a start
    /// frame, then a lift frame. Engine.Resetting lifts the finger and drops pending input.
    /// </summary>
    public class EasyTouch : MonoBehaviour
    {
        public enum EvtType
        {
            None,
            On_TouchStart,
            On_TouchDown,
            On_TouchUp,
        }

        private struct Command
        {
            public bool down;
            public Vector2 position;
        }

        private static readonly Queue<Command> commands = new Queue<Command>();
        private static bool held;
        private static Vector2 fingerPosition;
        private static Vector2 fingerStart;
        private static Gesture currentGesture = new Gesture();
        private static int touchCount;

        static EasyTouch()
        {
            Engine.BeforeFrame += Advance;
            Engine.Resetting += ResetInput;
        }

        public static Gesture current
        {
            get { return currentGesture; }
        }

        public static int GetTouchCount()
        {
            return touchCount;
        }

        /// <summary>Host: a finger touches screenPos from the next frame on (or moves there if already down).</summary>
        public static void Touch(Vector2 screenPos)
        {
            commands.Enqueue(new Command { down = true, position = screenPos });
        }

        /// <summary>Host: the finger is lifted at the next frame.</summary>
        public static void Release()
        {
            commands.Enqueue(new Command { down = false });
        }

        private static void ResetInput()
        {
            commands.Clear();
            held = false;
            touchCount = 0;
            currentGesture = new Gesture();
        }

        private static void Advance()
        {
            var gesture = new Gesture();
            if (!held)
            {
                // Lifts with no finger down mean nothing.
                while (commands.Count > 0 && !commands.Peek().down)
                {
                    commands.Dequeue();
                }
                if (commands.Count > 0)
                {
                    var start = commands.Dequeue();
                    held = true;
                    fingerPosition = start.position;
                    fingerStart = start.position;
                    gesture.type = EvtType.On_TouchStart;
                }
            }
            else
            {
                var previous = fingerPosition;
                var lifted = false;
                while (commands.Count > 0)
                {
                    var command = commands.Dequeue();
                    if (!command.down)
                    {
                        lifted = true;
                        break;
                    }
                    fingerPosition = command.position;
                }
                gesture.deltaPosition = fingerPosition - previous;
                if (lifted)
                {
                    held = false;
                    gesture.type = EvtType.On_TouchUp;
                }
                else
                {
                    gesture.type = EvtType.On_TouchDown;
                }
            }

            if (gesture.type != EvtType.None)
            {
                gesture.position = fingerPosition;
                gesture.startPosition = fingerStart;
                touchCount = 1;
            }
            else
            {
                touchCount = 0;
            }
            currentGesture = gesture;
        }
    }
}
