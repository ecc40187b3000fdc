// Stand-in for TextMesh Pro (TMPro): a text component that holds its text; nothing is rendered.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        internal override string Show() => "\"" + text.TrimEnd('\n').Replace("\n", " / ") + "\"";
    }
}
