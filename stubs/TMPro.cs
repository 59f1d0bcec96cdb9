// Stand-in for TextMeshPro, not TextMeshPro itself: the text component keeps its text.
namespace TMPro;

public class TextMeshProUGUI : UnityEngine.Component
{
    public string text;
}
