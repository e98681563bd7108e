/// <summary>
/// Holds one voice line's name and start delay, plus a spoken flag that starts false and
/// HippySpeaker sets after playing it.
/// </summary>
public class SpeechPhrase
{
    public string SpeechName { get; private set; }
    public float StartDelay { get; private set; }
    public bool IsPhraseSpeaked { get; set; }

    public SpeechPhrase(string speechName, float startDelay = 0f)
    {
        SpeechName = speechName;
        StartDelay = startDelay;
        IsPhraseSpeaked = false;
    }
}
