// Stand-in for TextMesh Pro: TMPro.TextMeshProUGUI, the UI text component (all state is in TMP_Text).
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
