using System;
using Windows.Phone.System.UserProfile;

namespace AppStudio.Services
{
    /// <summary>
    /// Sets one of the app's pictures as the lock screen, asking the user first when the app is not yet
    /// the lock screen's provider.
    /// </summary>
    public static class LockScreenServices
    {
        public static async void SetLockScreen(string path)
        {
            if (!LockScreenManager.IsProvidedByCurrentApplication)
            {
                await LockScreenManager.RequestAccessAsync();
            }
            if (LockScreenManager.IsProvidedByCurrentApplication)
            {
                LockScreen.SetImageUri(new Uri("ms-appx://" + path, UriKind.Absolute));
            }
        }
    }
}
