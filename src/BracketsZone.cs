/*
 * Shows one brackets model out of a set and records the choice. SetBrackets hides every entry of
 * Types, activates the one matching the BracketsType, stores the type in BufferManager under
 * BracketsType and plays a sound. Only the first call also raises OnBracketsInstalled with
 * MouthStatisticType.Brackets, half a second later.
 */
using OBTAVEL;
using OBTAVEL.analytics;
using System;
using UnityEngine;
using DG.Tweening;

public class BracketsZone : MonoBehaviour {

    /// <summary>
    /// Indexed by BracketsType order: T1 maps to element 0 and so on up to T10 at element 9, so the
    /// array needs at least ten entries for every case to work.
    /// </summary>
    public GameObject[] Types;

    
    private bool IsFinishBTNShown = false;


    public Action<MouthStatisticType> OnBracketsInstalled;

    public void SetBrackets(BracketsType type) {

        // The flag is set once and never cleared here, so the delayed OnBracketsInstalled fires
        // only on the first selection; later picks only swap the model.
        if (!IsFinishBTNShown) {
            IsFinishBTNShown = true;

            DOVirtual.DelayedCall(0.5f, () => {
                if (OnBracketsInstalled != null) {
                    OnBracketsInstalled.Invoke(MouthStatisticType.Brackets);
                }
            });
        }

        switch (type) {
            case BracketsType.T1:
                DisableAllBrackets();
                Types[0].SetActive(true);
                break;
            case BracketsType.T2:
                DisableAllBrackets();
         Types[1].SetActive(true);
                break;
            case BracketsType.T3:
                DisableAllBrackets();
                Types[2].SetActive(true);
                break;
            case BracketsType.T4:
                DisableAllBrackets();
                Types[3].SetActive(true);
                break;
            case BracketsType.T5:
                DisableAllBrackets();
               Types[4].SetActive(true);
                break;
            case BracketsType.T6:
                DisableAllBrackets();
                Types[5].SetActive(true);
                break;
            case BracketsType.T7:
                DisableAllBrackets();
                Types[6].SetActive(true);
                break;
            case BracketsType.T8:
                DisableAllBrackets();
                Types[7].SetActive(true);
                break;
            case BracketsType.T9:
                DisableAllBrackets();
                Types[8].SetActive(true);
                break;
            case BracketsType.T10:
                DisableAllBrackets();
                Types[9].SetActive(true);
                break;
            // An unlisted type leaves the current model shown but still goes on to store the type
            // and play the sound.
            default:
                break;
        }

        BufferManager.SetVar(BufferManagerVars.BracketsType, type);
        AudioController.PlaySound("Брекеты 2", StreamGroup.FX);

    }

    private void DisableAllBrackets() {
        for (int i = 0; i < Types.Length; i++) {
            Types[i].SetActive(false);
        }
    }

}
