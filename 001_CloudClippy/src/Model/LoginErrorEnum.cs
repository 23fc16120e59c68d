namespace CloudClippy.Model
{
    public enum LoginErrorEnum
    {
        AnonymousLoginNotAllowed,
        WrongPasswordOrEmail,
        LogoutBecauseOfRegistrationForce
    }
}
