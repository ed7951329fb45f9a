// Stand-in of the Unity engine: the Animator plays named states. What a clip does is scene data:
// the host gives a state a length and events (a time and a message sent to the animator's
// object, as Unity's animation events are), and may name a state that plays when it starts.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal class Clip
        {
            public float Length;
            public List<(float Time, string Message)> Events = new List<(float, string)>();
        }

        internal Dictionary<string, Clip> Clips = new Dictionary<string, Clip>();
        internal string StartState, State;
        readonly HashSet<string> triggers = new HashSet<string>();
        float time;
        bool begun, playing;

        public float speed = 1;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0)
        {
            begun = true;
            State = stateName;
            playing = Clips.TryGetValue(stateName, out var clip);
            time = playing ? normalizedTime * clip.Length : 0;
        }

        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);

        internal void Tick(float deltaTime)
        {
            if (!begun && StartState != null) Play(StartState);
            begun = true;
            if (!playing) return;
            Clip clip = Clips[State];
            float from = time;
            time += deltaTime * speed;
            if (time >= clip.Length) playing = false;
            foreach (var e in clip.Events)
                if (from < e.Time && e.Time <= time) go.SendMessage(e.Message);
        }
    }
}
