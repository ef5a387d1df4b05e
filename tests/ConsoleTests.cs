/*
 * Runs the game with typed console lines in a fresh home folder and checks the printed replies,
 * the logged exception, and that values survive into a second run there.
 */
using System;
using System.IO;
using Xunit;

public class ConsoleTests
{
    [Fact]
    public void CurrencyCommandsChangeTheCoinsAndKeepThem()
    {
        string home = Directory.CreateTempSubdirectory().FullName;
        string[] first = Host.RunGame(home, "Currency add 100\ncurrency rm 30\nCurrency foo 5\nCurrency add\n");

        Assert.Equal(new string[] { "Added currency 100 New Currency : 100", "Removed coins currency 30 New Currency : 70", "Currency value to add/remove" }, first[0].Split('\n', StringSplitOptions.RemoveEmptyEntries));
        // The missing amount in "Currency add" throws an IndexOutOfRangeException, which Execute
        // catches and logs instead of ending the run.
        Assert.Contains("IndexOutOfRangeException", first[1]);
        Assert.Equal("Added currency 0 New Currency : 70\n", Host.RunGame(home, "Currency add 0\n")[0]);
    }

    [Fact]
    public void UpgradeCommandsChangeTheUpgradeCurrencyAndKeepIt()
    {
        string home = Directory.CreateTempSubdirectory().FullName;
        Host.RunGame(home, "Upgrade add 5\nUpgrade remove 2\n");

        Assert.Equal("Added upgrade currency 0 New Currency : 3\n", Host.RunGame(home, "Upgrade add 0\n")[0]);
    }
}
