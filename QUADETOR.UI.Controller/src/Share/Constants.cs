namespace QUADETOR.UI.Controller.Share
{
    /// <summary>
    /// Build numbers of earlier releases; the database migration compares them with the build of
    /// the database it reads (Version.Build).
    /// </summary>
    public static class ReleaseVersions
    {
        public const int RELEASE_3054 = 3054;
        public const int RELEASE_3100 = 3100;
        public const int RELEASE_3176 = 3176;
    }

    public static class Constants
    {
        /// <summary>
        /// A reading that is not available; the same -1 that a new EngineRecord holds for its fuel
        /// and brake readings.
        /// </summary>
        public const decimal DATA_VALUE_NA = -1.0M;
    }
}
