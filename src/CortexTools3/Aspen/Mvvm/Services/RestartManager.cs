namespace Aspen.Mvvm.Services
{
    /// <summary>
    /// Set when the application is to start again after it exits.
    /// </summary>
    public static class RestartManager
    {
        public static bool WantsRestart { get; set; }
    }
}
