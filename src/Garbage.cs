/*
 * Represents one piece of mouth debris. ActivateGarbage ties it to a tooth, shows it and caches
 * its Collider2D, which TurnOffCollider disables later; so ActivateGarbage must run before
 * TurnOffCollider.
 */
#region

using UnityEngine;

#endregion

public class Garbage : MonoBehaviour
{
  #region Inspector fields

  [SerializeField]
  private GarbageType _garbageType;

  #endregion

  #region Statistic

  private Collider2D _collider;
  public GarbageType GarbageType
  {
    get { return _garbageType; }
  }

  public Tooth AttachedTooth { get; private set; }

  #endregion

  #region Methods

  public void ActivateGarbage(Tooth attachedTooth)
  {
    AttachedTooth = attachedTooth;
    gameObject.SetActive(true);
    _collider = GetComponent<Collider2D>();
  }
  public void TurnOffCollider()
  {
    _collider.enabled = false;
  }

  public void DeactivateGarbage()
  {
    gameObject.SetActive(false);
  }

  #endregion
}
