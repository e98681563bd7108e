/*
 * Links a gum object to a tooth and shows it; deactivating only hides the object and keeps the
 * tooth reference.
 */
using UnityEngine;

public class Gum : MonoBehaviour
{
    public Tooth AttachedTooth { get; private set; }

    public void InitGum(Tooth attachedTooth)
    {
        AttachedTooth = attachedTooth;
        gameObject.SetActive(true);
    }

    public void DeactivateGum()
    {
        gameObject.SetActive(false);
    }

    public Tooth GetAttachedTooth()
    {
        return AttachedTooth;
    }
}
