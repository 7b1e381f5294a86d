namespace GameRules
{
    public static class WeatherConstants
    {
        /// <summary>
        /// Weather numbers are the 1-based lines of the weather table (WHDWTR).
        /// </summary>
        public enum WeatherEnum
        {
            Fine = 1
        }
    }
}
