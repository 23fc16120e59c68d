namespace CloudClippy.ViewModel
{
    public enum NotificationFormType
    {
        AutomaticDelete,
        UploadFailed,
        IsFullPleaseRegisterForUnlock
    }
}
