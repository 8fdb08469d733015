// Stand-in for the Unity engine: TextMesh Pro's TMPro.TextMeshProUGUI, the UI text component (all state is in TMP_Text).
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
