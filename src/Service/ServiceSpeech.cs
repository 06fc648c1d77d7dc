/*
 * Speaks text through _synth without blocking, and only while IsEnabled is true.
 */
namespace HostShare.Service;

public partial class ServiceSpeech
{
    public bool IsEnabled { get; set; } = false;

    public void Out(string text)
    {
        if (IsEnabled)
        {
            _synth.SpeakAsync(text);
        }
    }

    public void Cancel()
    {
        // Cancel is also gated, so speech queued before IsEnabled turned false keeps playing.
        if (IsEnabled)
        {
            _synth.SpeakAsyncCancelAll();
        }
    }
}
