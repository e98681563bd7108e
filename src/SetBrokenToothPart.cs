/*
 * Swaps this object's sprite to _image when the Tooth found on it or on a parent raises
 * onBrokenTooth. The subscription is made in Awake and is never removed.
 */
using UnityEngine;

public class SetBrokenToothPart : MonoBehaviour
{
    [SerializeField] private Sprite _image;

    private Tooth _tooth;
    private SpriteRenderer _spriteRenderer;

    private void Awake()
    {
        _tooth = transform.GetComponentInParent<Tooth>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _tooth.onBrokenTooth += SetBrokenPart;
    }

    void SetBrokenPart()
    {
        _spriteRenderer.sprite = _image;
    }
}
