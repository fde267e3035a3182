namespace OpenSoulSetup {
    /// <summary>
    /// The button that closed a SetupAlertWindow.
    /// </summary>
    public enum SetupAlertResult {
        Ok,
        Cancel
    }
}
