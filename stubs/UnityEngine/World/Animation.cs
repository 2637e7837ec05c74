// Stand-in for UnityEngine's Animator and ParentConstraint (Unity engine): parameters and sources held, nothing animates.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        public bool IsName(string name)
        {
            return state == name;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        private readonly HashSet<string> triggers = new HashSet<string>();
        private string state = "";

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        /// <summary>
        /// Triggers are only collected here and never reset, whereas in Unity the running
        /// controller consumes a trigger when a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }

        /// <summary>Names the current state; no controller runs, so nothing else changes it.</summary>
        public void Play(string stateName) { state = stateName; }

        /// <summary>The float parameters, for the host's text view of an object (StandIn.UIHost.Describe).</summary>
        internal IEnumerable<KeyValuePair<string, float>> Floats { get { return floats; } }

        /// <summary>
        /// The layer index is ignored here, so every layer reports the one state last passed to
        /// Play, whereas Unity reports each layer's own state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state);
        }
    }
}

namespace UnityEngine.Animations
{
    public struct ConstraintSource
    {
        public Transform sourceTransform { get; set; }
        public float weight { get; set; }
    }

    public class ParentConstraint : Behaviour
    {
        private readonly List<ConstraintSource> sources = new List<ConstraintSource>();

        public int AddSource(ConstraintSource source)
        {
            sources.Add(source);
            return sources.Count - 1;
        }

        public ConstraintSource GetSource(int index) { return sources[index]; }
        public void SetSource(int index, ConstraintSource source) { sources[index] = source; }
    }
}
