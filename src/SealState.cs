using UnityEngine;

/// <summary>
/// The filling of a drilled tooth. Activate places it (still empty) when the caries is drilled
/// out; the seal probe shows it when it puts the material in, and while the tooth waits for the
/// light it can be lit: Tooth.LightSeal fades it to LightedColor, its colour with no alpha.
/// </summary>
public class SealState : MonoBehaviour
{
	[SerializeField] private SpriteRenderer _spRenderer;

	public Tooth AttachedTooth { get; private set; }
	public SpriteRenderer SpRenderer => _spRenderer;
	public Color LightedColor { get; private set; }
	public bool CanLight => AttachedTooth != null && AttachedTooth.NeedToLight;

	public void Activate(Tooth attachedTooth)
	{
		AttachedTooth = attachedTooth;
		var sealColor = _spRenderer.color;
		LightedColor = new Color(sealColor.r, sealColor.g, sealColor.b, 0f);
		_spRenderer.enabled = false;
		gameObject.SetActive(true);
	}
}
