/*
 * Serializable settings for how many of each tooth problem to spawn and which mouth-wide
 * conditions to include; the inspector edits the private fields and other code reads them through
 * read-only properties.
 */
using UnityEngine;

[System.Serializable]
public class DiseasesSpawnTask
{
    /// <summary>
    /// Range only limits the inspector slider; values set by other means are not clamped here.
    /// </summary>
    [Range(0, 5)]
    [SerializeField] private int _blackTeethCount;
    [Range(0, 4)]
    [SerializeField] private int _brokenTeethCount;
    [Range(0, 4)]
    [SerializeField] private int _cariesCount;
    [SerializeField] private bool _yellowTeeth;
    [SerializeField] private bool _garbage;
    [SerializeField] private bool _bacterialInfection;
    [SerializeField] private bool _smellInMouth;
    [SerializeField] private bool _rinsingNecessity;

    public int BlackTeethCount => _blackTeethCount;
    public int BrokenTeethCount => _brokenTeethCount;
    public int CariesCount => _cariesCount;
    public bool YellowTeeth => _yellowTeeth;
    public bool Garbage => _garbage;
    public bool BacterialInfection => _bacterialInfection;
    public bool SmellInMouth => _smellInMouth;
    public bool RinsingNecessity => _rinsingNecessity;
}
