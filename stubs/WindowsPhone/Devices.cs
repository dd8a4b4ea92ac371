// Plain stand-ins for the phone's speech synthesizer and lock screen: they record what they were asked.
using System;
using System.Threading.Tasks;
using WindowsPhone;

namespace Windows.Phone.Speech.Synthesis
{
    public class SpeechSynthesizer
    {
        public Task SpeakTextAsync(string content)
        {
            Recorded.Add("Speech", content);
            return Task.CompletedTask;
        }

        public void CancelAll() { }
    }
}

namespace Windows.Phone.System.UserProfile
{
    public enum LockScreenRequestResult { Denied, Granted }

    public static class LockScreenManager
    {
        public static bool IsProvidedByCurrentApplication { get; private set; }

        /// <summary>The user is asked to let the app set the lock screen, and agrees.</summary>
        public static Task<LockScreenRequestResult> RequestAccessAsync()
        {
            IsProvidedByCurrentApplication = true;
            return Task.FromResult(LockScreenRequestResult.Granted);
        }
    }

    public static class LockScreen
    {
        public static void SetImageUri(Uri uri)
        {
            if (!LockScreenManager.IsProvidedByCurrentApplication) throw new InvalidOperationException("The app is not the lock screen provider");
            Recorded.Add("LockScreen", uri.ToString());
        }
    }
}
