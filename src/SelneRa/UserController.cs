using UnityEngine;

namespace SelneRa
{
    public class UserController
    {
        public UserData userData = new UserData();

        /// <summary>
        /// Loads the values the last save stored.
        /// </summary>
        public UserController()
        {
            userData.coins = PlayerPrefs.GetInt(UserData.COINS_KEY);
            userData.upgradeCurrency = PlayerPrefs.GetInt(UserData.UPGRADE_CURRENCY_KEY);
        }
    }
}
