namespace CloudClippy.ViewModel
{
    public enum CloudClippyRegistrationStatus
    {
        Unregistered,
        WaitingForActivation,
        WaitingForPasswordCreation,
        Registered
    }
}
