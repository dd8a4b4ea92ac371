/*
 * Keeps the synthesizer of the text being read in one shared field, so that a new request or Stop
 * can cancel it. SpeakText always stops the earlier reading before it starts, so two texts never
 * overlap.
 */
using Windows.Phone.Speech.Synthesis;

namespace AppStudio.Services
{
    /// <summary>
    /// Reads texts aloud, one at a time.
    /// </summary>
    public static class SpeechServices
    {
        private static SpeechSynthesizer _speech;

        public static async void SpeakText(string text)
        {
            Stop();
            if (!string.IsNullOrEmpty(text))
            {
                _speech = new SpeechSynthesizer();
                await _speech.SpeakTextAsync(text);
            }
        }

        public static void Stop()
        {
            if (_speech != null)
            {
                _speech.CancelAll();
                _speech = null;
            }
        }
    }
}
