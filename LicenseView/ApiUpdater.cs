using LicenseVerifierLibrary;

namespace LicenseView
{
    /// <summary>
    /// The library's updater, made for LicenseView at its own version.
    /// </summary>
    public static class ApiUpdater
    {
        public static ApiAutoUpdater Instance { get; } =
            new ApiAutoUpdater("LicenseView", typeof(ApiUpdater).Assembly.GetName().Version);
    }
}
