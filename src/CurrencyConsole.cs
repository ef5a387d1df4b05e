/*
 * Adds two developer console commands, Currency and Upgrade, which change the user's coins or
 * upgrade currency. Start registers this object under both names with UiConsole, and UiConsole
 * then passes the command name and its arguments to OnExecute. Each command takes "add" or
 * "remove"/"rm" and an integer amount. It applies the amount through the user data, negated for
 * removal, and prints the new balance.
 */
using UnityEngine;
using SelneRa;

public class CurrencyConsole : MonoBehaviour, IConsole
{
    void Start()
    {
        UiConsole.Register("Currency", this);
        UiConsole.Register("Upgrade", this);
    }

    #region DevConsole
    public void OnHelp()
    {
        UiConsole.WriteLine("Currency value to add/remove");
    }

    public bool OnExecute(string[] args, string baseCommand)
    {
        // Stays false unless a known subcommand matched, so an unknown subcommand such as "set"
        // returns false and changes nothing.
        bool outputHandled = false;

        // The command name is compared case-insensitively, but subcommands are compared exactly,
        // so "Add" is not recognised.
        if (baseCommand.Equals("Currency", System.StringComparison.OrdinalIgnoreCase))
        {
            if (args[0] == "add")
            {
                // int.Parse throws on a non-numeric amount, and nothing here catches it.
                int tempValue = int.Parse(args[1]);
                Singleton<UserController>.instance.userData.UpdateCoinsValue(tempValue, true);
                UiConsole.WriteLine("Added currency " + tempValue + " New Currency : " + Singleton<UserController>.instance.userData.coins);
                outputHandled = true;
            }
            else if (args[0] == "remove" || args[0] == "rm")
            {
                int tempValue = int.Parse(args[1]);
                // Example: "Currency rm 50" passes -50 to UpdateCoinsValue.
                Singleton<UserController>.instance.userData.UpdateCoinsValue(-tempValue, true);
                UiConsole.WriteLine("Removed coins currency " + tempValue + " New Currency : " + Singleton<UserController>.instance.userData.coins);
                outputHandled = true;
            }
        }
        else if (baseCommand.Equals("Upgrade", System.StringComparison.OrdinalIgnoreCase))
        {
            if (args[0] == "add")
            {
                int tempValue = int.Parse(args[1]);
                Singleton<UserController>.instance.userData.UpdateUpgradeCurrency(tempValue, true);
                UiConsole.WriteLine("Added upgrade currency " + tempValue + " New Currency : " + Singleton<UserController>.instance.userData.upgradeCurrency);
                outputHandled = true;
            }
            else if (args[0] == "remove" || args[0] == "rm")
            {
                int tempValue = int.Parse(args[1]);
                Singleton<UserController>.instance.userData.UpdateUpgradeCurrency(-tempValue, true);
                UiConsole.WriteLine("Removed upgrade currency " + tempValue + " New Currency : " + Singleton<UserController>.instance.userData.upgradeCurrency);
                outputHandled = true;
            }
        }

        return outputHandled;
    }
    #endregion
}
