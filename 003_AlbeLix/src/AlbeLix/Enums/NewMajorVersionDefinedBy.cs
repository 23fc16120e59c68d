namespace AlbeLix.Enums {
    /// <summary>
    /// What counts as a new major version, which starts the trial period again.
    /// </summary>
    public enum NewMajorVersionDefinedBy {
        HigherMajorVersionNumber,
        HigherAppYear,
        HigherAppYearAndMajorVersionNumber
    }
}
