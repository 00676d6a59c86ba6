using UnityEngine;

namespace HyperCasual.Attributes
{
    /// <summary>
    /// Inspector で編集できないように表示する。
    /// </summary>
    public class DisableAttribute : PropertyAttribute
    {
    }
}
