/*
 * Reads the stored play count from PlayerPrefs, giving 0 when none has been saved.
 */
using UnityEngine;

namespace HyperCasual.User
{
    public class UserDataManager : SingletonMonoBehaviour<UserDataManager>
    {
        const string TotalGamesKey = "TotalGames";

        /// <summary>
        /// 保存されたプレイ回数
        /// </summary>
        public int GetTotalGames()
        {
            return PlayerPrefs.GetInt(TotalGamesKey, 0);
        }
    }
}
