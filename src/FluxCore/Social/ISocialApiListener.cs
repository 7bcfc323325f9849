namespace FluxCore.Social
{
    // Hears how each sign-in to a social network ended.
    public interface ISocialApiListener
    {
        void LoginFinished(SocialApi socialApi, bool isSwitch, bool success, string error);
    }
}
