namespace GameRules
{
    /// <summary>
    /// All available types of infrastructures.
    /// </summary>
    public enum InfrastructureTypes : byte
    {
        /// <summary>No infra. (must be 0, for fast infra id checking)</summary>
        none = 0,
        /// <summary>First built infra</summary>
        infra1,
        /// <summary>2nd built infra</summary>
        infra2,
        /// <summary>3rd built infra</summary>
        infra3,
        /// <summary>4th built infra</summary>
        infra4,
    }
}
