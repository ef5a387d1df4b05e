namespace SelneRa
{
    /// <summary>
    /// Handler of dev console commands registered with UiConsole.
    /// </summary>
    public interface IConsole
    {
        void OnHelp();

        /// <summary>
        /// Returns false when the arguments are not understood, so the console shows the help.
        /// </summary>
        bool OnExecute(string[] args, string baseCommand);
    }
}
