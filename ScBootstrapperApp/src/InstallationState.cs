namespace ScBootstrapperApp
{
    /// <summary>
    /// Where the installer is. The order matters: ProgressTitleEnabled treats Applying and every
    /// state after it as showing the title.
    /// </summary>
    public enum InstallationState
    {
        Initializing,
        DetectedAbsent,
        DetectedPresent,
        Applying,
        Applied,
        Failed
    }
}
