// Stand-in for the build tool's AnvilBuildInfo: the bundle version, from env GAME_BUNDLE_VERSION (default 1.0.0).
using System;

public static class AnvilBuildInfo
{
    const string ENV_BUNDLE_VERSION = "GAME_BUNDLE_VERSION";
    const string DEFAULT_BUNDLE_VERSION = "1.0.0";

    public static string _pBundleVersion
    {
        get
        {
            string version = Environment.GetEnvironmentVariable(ENV_BUNDLE_VERSION);
            return string.IsNullOrEmpty(version) ? DEFAULT_BUNDLE_VERSION : version;
        }
    }
}
