// The stand-in engine's frame loop, not the engine itself: it runs one behaviour frame by frame,
// on a fixed frame time, the way the engine calls a script's message methods.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Engine
    {
        /// <summary>
        /// A sixty-fourth of a second, exact in binary, so a wait of a whole number of frames ends
        /// on that frame.
        /// </summary>
        public const double FrameTime = 1.0 / 64;

        internal static int frame;
        internal static double time => frame * FrameTime;

        private readonly MonoBehaviour behaviour;
        private bool started;

        public Engine(MonoBehaviour behaviour)
        {
            this.behaviour = behaviour;
            behaviour.gameObject = new GameObject();
            Input.SetFrame(new KeyCode[0], 0);
        }

        /// <summary>
        /// One frame: the screen is cleared, the input set, then Start on the first frame, Update,
        /// the coroutines that are due and OnGUI, until the object is destroyed.
        /// </summary>
        public void RunFrame(IEnumerable<KeyCode> keys, float wheel)
        {
            frame++;
            Input.SetFrame(keys, wheel);
            Screen.Clear();
            if (!started)
            {
                started = true;
                Send("Start");
            }
            Send("Update");
            foreach (var c in behaviour.coroutines.ToArray())
            {
                if (!behaviour.gameObject.destroyed && c.frame < frame && time >= c.resumeAt)
                {
                    behaviour.coroutines.Remove(c);
                    behaviour.Resume(c.routine);
                }
            }
            Send("OnGUI");
        }

        private void Send(string message)
        {
            if (!behaviour.gameObject.destroyed)
                behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }
    }
}
