// A plain stand-in for the Unity engine: animator states with placeholder clips, sprites and sound.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Placeholders for the game's clips: a state's length and the event its clip fires, by method name.
        internal Dictionary<string, (float length, string message, float at)> clips = new Dictionary<string, (float, string, float)>();
        string state;
        float time;
        bool fired;

        (float length, string message, float at) clip => state != null && clips.TryGetValue(state, out var c) ? c : (1, null, 0);

        public void AddClip(string state, float length, string message = null, float at = 0) => clips[state] = (length, message, at);

        public void CrossFade(string stateName, float duration)
        {
            state = stateName;
            time = 0;
            fired = false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state, normalizedTime = time / clip.length };

        internal void Advance()
        {
            time += Time.deltaTime;
            var (_, message, at) = clip;
            if (message != null && !fired && time >= at)
            {
                fired = true;
                gameObject.Send(message);
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime;

        public bool IsName(string name) => state == name;
    }

    public class SpriteRenderer : Behaviour
    {
        public Color32 color = new Color32(255, 255, 255, 255);
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    // Prints what it plays, standing in for the speakers.
    public class AudioSource : Behaviour
    {
        public float pitch = 1;

        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"  sound {clip.name} at pitch {pitch:0.00}");
    }
}
