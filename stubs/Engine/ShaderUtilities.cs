// Stand-in for the Unity engine: TextMesh Pro's TMPro.ShaderUtilities, the ids of the TMP shader properties the game sets.
using UnityEngine;

namespace TMPro
{
    public static class ShaderUtilities
    {
        public static int ID_UnderlayColor = Shader.PropertyToID("_UnderlayColor");
    }
}
