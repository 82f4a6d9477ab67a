// Stand-in for URP's 2D light (UnityEngine.Experimental.Rendering.Universal.Light2D): the color is kept,
// nothing is lit.
namespace UnityEngine.Experimental.Rendering.Universal
{
    public sealed class Light2D : MonoBehaviour
    {
        [SerializeField] private Color m_Color = new Color(1f, 1f, 1f, 1f);

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }
}
