/*
 * A serializable wrapper around a float count of seconds, set in the Inspector or through
 * CreateFromTotalSeconds, and read back unchanged.
 */
using UnityEngine;

namespace HyperCasual
{
    /// <summary>
    /// Inspector で設定できる時間幅 (秒)
    /// </summary>
    [System.Serializable]
    public class UnityTimeSpan
    {
        [SerializeField]
        float totalSeconds;

        public static UnityTimeSpan CreateFromTotalSeconds(float totalSeconds)
        {
            return new UnityTimeSpan { totalSeconds = totalSeconds };
        }

        public float ToTotalSeconds()
        {
            return this.totalSeconds;
        }
    }
}
