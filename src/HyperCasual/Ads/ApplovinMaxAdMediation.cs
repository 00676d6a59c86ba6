/*
 * Network setup whose InitSdk runs SetCallbacks and which otherwise inherits the base class's
 * no-op ad methods, so it issues no SDK calls of its own.
 */
using UnityEngine;

namespace HyperCasual.Ads
{
    [System.Serializable]
    internal class ApplovinMaxAdMediation : AdMediation
    {
        public override void InitSdk()
        {
            SetCallbacks();
        }

        private void SetCallbacks()
        {
        }

        /// <summary>
        /// ディープコピー
        /// </summary>
        /// <returns>クローン</returns>
        public ApplovinMaxAdMediation Clone()
        {
            // The copy starts with fresh flags and no event subscribers; only the configuration
            // fields are carried over.
            return new ApplovinMaxAdMediation
            {
                Type = this.Type,
                Platform = this.Platform,
                BannerId = this.BannerId,
                InterstitialId = this.InterstitialId,
                RewardedVideoId = this.RewardedVideoId
            };
        }
    }
}
