/*
 * Plays a list of voice phrases one after another on a single coroutine, switching the animator's
 * layer 1 between talking and closed-mouth states, and calls a callback once every phrase is
 * flagged as spoken. InitHippySpeaker has to run before Start, because Start triggers the idle
 * animation on the cached animator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HippySpeaker : MonoBehaviour
{
    private Animator _animator;
    private Coroutine _speakingCoroutine;

    public void InitHippySpeaker()
    {
        _animator = GetComponent<Animator>();
    }

    private void Start()
    {
        _animator.SetTrigger("CabinetIdle");
    }

    private IEnumerator SpeakPhrase(SpeechPhrase phraseToSpeak)
    {
        // Cuts off any voice still playing before the start delay begins.
        OBTAVEL.AudioController.Release(OBTAVEL.StreamGroup.VOICE);
        yield return new WaitForSeconds(phraseToSpeak.StartDelay);

        _animator.Play("TalkOnly", 1);
        // Waits for the number of seconds PlayVoice returns before closing the mouth.
        yield return new WaitForSeconds(OBTAVEL.Audio.AudioControllerBase.PlayVoice(phraseToSpeak.SpeechName, 1f, false));

        _animator.Play("MouthClosed", 1);
        phraseToSpeak.IsPhraseSpeaked = true;
    }

    public void Speak(List<SpeechPhrase> phrasesToSpeak, Action OnPhrasesSpeaked = null)
    {
        _speakingCoroutine = StartCoroutine(SpeakCoroutine(phrasesToSpeak, OnPhrasesSpeaked));
    }

    private IEnumerator SpeakCoroutine(List<SpeechPhrase> phrasesToSpeak, Action OnPhrasesSpeaked = null)
    {
        int phraseIndex = 0;
        // An empty list, or one whose phrases are all flagged already, plays nothing and runs the
        // callback at once.
        while (!phrasesToSpeak.TrueForAll(phrase => phrase.IsPhraseSpeaked))
        {
            SpeechPhrase phrase = phrasesToSpeak[phraseIndex];
            // Run nested, so that StopSpeaking stops the phrase as well.
            yield return SpeakPhrase(phrase);
            phraseIndex++;
        }

        if (OnPhrasesSpeaked != null)
            OnPhrasesSpeaked();
    }

    public void StopSpeaking()
    {
        // After a stop, the callback is never invoked.
        if (_speakingCoroutine != null)
            StopCoroutine(_speakingCoroutine);

        OBTAVEL.AudioController.Release(OBTAVEL.StreamGroup.VOICE);
        _animator.Play("MouthClosed", 1);
    }
}
