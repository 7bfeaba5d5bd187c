// Stand-ins for UnityEngine.Animator and Animation. No playback: Animator remembers the last state it was told to play; animation events are called by whoever plays the engine's part.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;

        // Not Unity API: the state last passed to Play, for tests to check.
        public string PlayedState { get; private set; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { PlayedState = stateName; }
    }

    public class Animation : Behaviour { }
}
