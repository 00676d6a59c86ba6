/*
 * Shows the consent dialog at Init only when no answer is stored, and stores the answer as 1 or 0
 * under one PlayerPrefs key.
 */
using UnityEngine;

namespace HyperCasual.Consent
{
    /// <summary>
    /// 広告の同意。一度答えれば PlayerPrefs に保存され、再び聞かない。
    /// </summary>
    public class ConsentManager : SingletonMonoBehaviour<ConsentManager>
    {
        const string ConsentKey = "ConsentAgreed";

        [SerializeField]
        GameObject dialog;

        public bool IsDecided
        {
            get
            {
                // Either answer counts as decided, since only the key's presence is checked.
                return PlayerPrefs.HasKey(ConsentKey);
            }
        }

        public void Init()
        {
            if (!this.IsDecided)
            {
                this.dialog.SetActive(true);
            }
        }

        /// <summary>
        /// ダイアログの同意・拒否ボタンから呼ばれる。
        /// </summary>
        public void Decide(bool agrees)
        {
            PlayerPrefs.SetInt(ConsentKey, agrees ? 1 : 0);
            this.dialog.SetActive(false);
        }
    }
}
