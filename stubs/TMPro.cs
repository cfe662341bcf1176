// Stand-in for TextMeshPro's UI text component: only the member that src/ calls.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; }
    }
}
