/*
 * The synthesizer of ServiceSpeech, created on first use.
 */
using System.Speech.Synthesis;

namespace HostShare.Service;

public partial class ServiceSpeech
{
    private SpeechSynthesizer _synth => field ??= new SpeechSynthesizer();
}
