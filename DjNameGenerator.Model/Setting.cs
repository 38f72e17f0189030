namespace DjNameGenerator.Model {
    /// <summary>
    /// Each value identifies one entry in the settings list.
    /// </summary>
    public enum Setting {
        Fonts,
        RateApp,
        PrivacyPolicy,
        About,
        Contact
    }
}
