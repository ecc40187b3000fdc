// Stand-in for Unity's Post Processing package (UnityEngine.Rendering.PostProcessing): a volume
// holds its weight; nothing is rendered.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : MonoBehaviour
    {
        public float weight;
        internal override string Show() => "weight " + Engine.Number(weight);
    }
}
