using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MessageManager : MonoBehaviour
{
    public Text MessageText;

    /// <summary>
    /// Set by whichever MessageManager runs Awake last; null until one has.
    /// </summary>
    public static MessageManager Instance;
    private Tween _hideCall;
    void Awake()
    {
        Instance = this;
    }

    public void ShowMessage(string text, float time)
    {
        MessageText.enabled = true;
        MessageText.text = text;

        // Only the enabled flag is reset afterwards; the text stays. A newer message cancels the
        // earlier one's hide.
        if (_hideCall != null)
            _hideCall.Kill();
        _hideCall = DOVirtual.DelayedCall(time, () =>
        {
            MessageText.enabled = false;
        });
    }
 
}
