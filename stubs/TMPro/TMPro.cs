// Stand-in for TextMesh Pro: a text component that keeps its text and colour. There is no text
// rendering here, so rich-text tags stay in the text as they were written.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
