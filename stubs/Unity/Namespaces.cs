// Stand-ins for Unity namespaces that the scripts import but take nothing from (URP, the render
// pipeline core, the audio mixer, serialization): one empty type each, so that the usings compile.
namespace UnityEngine.Rendering.Universal
{
    public class UniversalAdditionalCameraData : MonoBehaviour
    {
    }
}

namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : System.Attribute
    {
    }
}
