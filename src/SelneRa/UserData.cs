/*
 * Holds the player's coin and upgrade currency counts. Each update changes one count in memory
 * and, when asked, writes both counts to PlayerPrefs under the two key constants, which
 * UserController reads back when it is constructed.
 */
using UnityEngine;

namespace SelneRa
{
    public class UserData
    {
        public const string COINS_KEY = "Coins";
        public const string UPGRADE_CURRENCY_KEY = "UpgradeCurrency";

        public int coins;
        public int upgradeCurrency;

        /// <summary>
        /// Adds inAmount (a negative one takes away); inSave stores both values.
        /// </summary>
        public void UpdateCoinsValue(int inAmount, bool inSave)
        {
            coins += inAmount;
            Save(inSave);
        }

        public void UpdateUpgradeCurrency(int inAmount, bool inSave)
        {
            upgradeCurrency += inAmount;
            Save(inSave);
        }

        /// <summary>
        /// With inSave false the change stays in memory until a later saving update stores both
        /// values.
        /// </summary>
        private void Save(bool inSave)
        {
            if (inSave)
            {
                PlayerPrefs.SetInt(COINS_KEY, coins);
                PlayerPrefs.SetInt(UPGRADE_CURRENCY_KEY, upgradeCurrency);
                PlayerPrefs.Save();
            }
        }
    }
}
