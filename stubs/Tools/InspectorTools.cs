// Stand-ins for two editor tools of the skin files: the OneLine inspector attribute, which only
// marks a field, and the DOTween library's namespace, which the files import and do not call.
namespace OneLine
{
    public class OneLineAttribute : UnityEngine.PropertyAttribute
    {
    }
}

namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
