/*
 * Plays a named voice clip on a character while driving a talking-mouth animation on animator
 * layer 1, optionally waiting for any playing voice to finish first. Speak starts a coroutine and
 * keeps its handle so StopSpeak can halt it, and an optional callback runs after the clip ends
 * plus a delay.
 */
using System;
using System.Collections;
using OBTAVEL;
using OBTAVEL.Audio;
using UnityEngine;
using Random = UnityEngine.Random;


public class PersonSpeaker : MonoBehaviour
{
    private Animator _personAnimator;
    private Coroutine _speakingCoroutine;

    private void Awake()
    {
        _personAnimator = GetComponent<Animator>();
    }

    /// <summary>
    /// Stops only the coroutine; audio that has already started is not stopped here.
    /// </summary>
    public void StopSpeak()
    {
        if (_speakingCoroutine != null)
        {
            StopCoroutine(_speakingCoroutine);
        }
    }

    public Coroutine Speak(string speechName, bool waitForPreviousSpeechEnd = true, Action onSpeechEndAction = null, float onEndActionDelay = 0f)
    {
        _speakingCoroutine = StartCoroutine(SpeakCoroutine(speechName, waitForPreviousSpeechEnd, onSpeechEndAction, onEndActionDelay));
        return _speakingCoroutine;
    }

    private IEnumerator SpeakCoroutine(string speechName, bool waitForPreviousSpeechEnd = true, Action onSpeechEndAction = null, float onEndActionDelay = 0f)
    {
        if (waitForPreviousSpeechEnd)
        {
            var speakingGoup = AudioController.GetGroup(StreamGroup.VOICE);
            
            // Polls once per frame until no sound in the voice group is playing.
            while (speakingGoup.IsSoundPlayingAny())
            {
                yield return null;
            }
        }
        else
        {
            // StartCoroutine runs this body up to its first yield before Speak stores the new
            // handle, so the field still holds the previous coroutine and it is that one that is
            // stopped.
            StopSpeak();
        }

        _personAnimator.Play("talk_mouth", 1);
        var personSpeech = AudioControllerBase.Play(speechName).Group(StreamGroup.VOICE);
        yield return personSpeech.Wait();
        _personAnimator.Play("stop_talk", 1);

        // The delay is only waited when there is a callback to run.
        if (onSpeechEndAction != null)
        {
            yield return new WaitForSeconds(onEndActionDelay);
            onSpeechEndAction();
        }
    }
}
