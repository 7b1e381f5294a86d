namespace GameRules
{
    /// <summary>
    /// Build switches of the application: debug logs and tools are off in a final version.
    /// </summary>
    public static class ApplicationStaticParameters
    {
        public const bool FINAL_VERSION = true;

        public static bool DEBUG_LOG_ACTIVE = false;
        public static bool DEBUG_NETWORK = false;
        public static bool DEBUG_RANDOM_NETWORK = false;
        public static bool DEBUG_IA_ACTIVE = false;
        public static bool DEBUG_IA_ACTION_ACTIVE = false;
        public static bool DEBUG_IA_PROFILE_ACTIVE = false;
        public static bool DEBUG_LOS = false;

        /// <summary>
        /// Never on: content is unlocked by the purchase check alone.
        /// </summary>
        public const bool DEBUG_UNLOCK_SCENARIOS = false;
    }
}
