// Stand-in for Unity's animation (UnityEngine): an Animator playing one state whose normalized time advances, with float parameters, and clips by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash;
        public float normalizedTime;
    }

    public class Animator : Component
    {
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private AnimatorStateInfo _state;

        /// <summary>
        /// FNV-1a over the name's characters: the same name always gives the same hash.
        /// </summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name) hash = (hash ^ c) * 16777619;
            return (int)hash;
        }

        public void Play(int stateNameHash, int layer, float normalizedTime) =>
            _state = new AnimatorStateInfo { shortNameHash = stateNameHash, normalizedTime = normalizedTime };

        /// <summary>
        /// Advances the state; every state here lasts one second.
        /// </summary>
        public void Update(float deltaTime) => _state.normalizedTime += deltaTime;

        public void SetFloat(int id, float value) => _floats[id] = value;
        public float GetFloat(int id) => _floats.GetValueOrDefault(id);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => _state;
    }
}
