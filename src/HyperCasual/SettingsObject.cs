/*
 * A lazily created ScriptableObject singleton per subclass. The first Instance read makes a fresh
 * T, whose field defaults are the settings, and later reads return that same object.
 */
using UnityEngine;

namespace HyperCasual
{
    /// <summary>
    /// T の設定は一つだけ。アセットはないので、初回に作られたフィールドの既定値が出荷時の設定。
    /// </summary>
    public class SettingsObject<T> : ScriptableObject where T : SettingsObject<T>
    {
        static T instance;
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = CreateInstance<T>();
                }
                return instance;
            }
        }

        public bool IsInitialized
        {
            get;
            protected set;
        }
    }
}
