namespace AlbeLix.Language {
    /// <summary>
    /// The languages the programs offer, each mapped to its culture name.
    /// </summary>
    public static class LanguageSelection {
        public static readonly string[] possibleLanguages = { "English", "Deutsch" };

        /// <summary>
        /// Returns the culture name of one of the possibleLanguages, or null for any other text.
        /// </summary>
        public static string ExtractCulture(string language) {
            switch (language) {
                case "English":
                    return "en-US";
                case "Deutsch":
                    return "de-DE";
                default:
                    return null;
            }
        }
    }
}
