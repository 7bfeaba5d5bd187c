// Stand-ins for UnityEngine.Rendering.SortingGroup and the post-processing package's PostProcessVolume: they hold their values.
namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : MonoBehaviour { }
}
