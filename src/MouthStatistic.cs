/*
 * Holds a snapshot of a mouth's state: lists of teeth per condition, the living bacteria,
 * anesthesia particle systems and smell clouds, plus flags for water, IsSalviaInMouth, brackets
 * and AreAllDiseasesCaried. The constructor takes every list and flag except AreAllDiseasesCaried,
 * which starts false. Each setter then replaces one list or flag outright. GetCountOfDisease turns
 * a Disease value into the size of the matching list, so a count always reflects the list that was
 * assigned last.
 */
using System.Collections.Generic;
using UnityEngine;

public class MouthStatistic
{
    public MouthStatistic(List<Tooth> blackTeeth, List<Tooth> badGumTeeth, List<Tooth> brokenTeeth, List<Tooth> cariesTeeth,
        List<Tooth> yellowTeeth, List<Tooth> garbageTeeth, List<Tooth> scurfTeeth, List<Tooth> sealNecessityTeeth,
        List<Tooth> lightNecessityTeeth, List<Tooth> disablesTeeth, List<Bacterium> livingBacteriums,
        List<ParticleSystem> globalAnesthesiaPoints, List<SmellsCloud> smellsClouds, bool isNeedWater, bool isSalviaInMouth, bool areBracketsInstalled)
    {
        // AreAllDiseasesCaried is not a constructor parameter; it starts false and changes only
        // through SetAllDiseasesCaried.
        AreAllDiseasesCaried = false;
        // Each list is stored by reference, not copied, so later changes the caller makes to a
        // passed list show up in these properties and in GetCountOfDisease.
        BlackTeeth = blackTeeth;
        BadGumTeeth = badGumTeeth;
        BrokenTeeth = brokenTeeth;
        CariesTeeth = cariesTeeth;
        YellowTeeth = yellowTeeth;
        GarbageTeeth = garbageTeeth;
        ScurfTeeth = scurfTeeth;
        SealNecessityTeeth = sealNecessityTeeth;
        LightNecessityTeeth = lightNecessityTeeth;
        DisabledTeeth = disablesTeeth;
        LivingBacteriums = livingBacteriums;
        GlobalAnesthesiaPoints = globalAnesthesiaPoints;
        SmellsClouds = smellsClouds;
        IsNeedWater = isNeedWater;
        IsSalviaInMouth = isSalviaInMouth;
        AreBracketsInstalled = areBracketsInstalled;
    }

    public List<Tooth> BlackTeeth { get; private set; }
    public List<Tooth> BadGumTeeth { get; private set; }
    public List<Tooth> BrokenTeeth { get; private set; }
    public List<Tooth> CariesTeeth { get; private set; }
    public List<Tooth> YellowTeeth { get; private set; }
    public List<Tooth> GarbageTeeth { get; private set; }
    public List<Tooth> ScurfTeeth { get; private set; }
    public List<Tooth> SealNecessityTeeth { get; private set; }
    public List<Tooth> LightNecessityTeeth { get; private set; }
    public List<Tooth> DisabledTeeth { get; private set; }
    public List<Bacterium> LivingBacteriums { get; private set; }
    public List<ParticleSystem> GlobalAnesthesiaPoints { get; private set; }
    public List<SmellsCloud> SmellsClouds { get; private set; }
    public bool IsNeedWater { get; private set; }
    public bool IsSalviaInMouth { get; private set; }
    public bool AreBracketsInstalled { get; private set; }
    public bool AreAllDiseasesCaried { get; private set; }
    
    /// <summary>
    /// Maps a Disease to the size of one list. Caries, Garbage, Scurf, Yellow, Black and Broken
    /// read tooth lists, Smell reads SmellsClouds and Bacteries reads LivingBacteriums. Any other
    /// Disease value matches no case and returns 0, and so does an empty list. A null list for a
    /// handled value throws when its Count is read. For example, after SetCariesTeeth with three
    /// teeth, Disease.Caries gives 3.
    /// </summary>
    public int GetCountOfDisease(Disease diseaseToGet)
    {
        var count = 0;
        switch (diseaseToGet)
        {
            case Disease.Caries:
                count = CariesTeeth.Count;
                break;
            case Disease.Garbage:
                count = GarbageTeeth.Count;
                break;
            case Disease.Scurf:
                count = ScurfTeeth.Count;
                break;
            case Disease.Yellow:
                count = YellowTeeth.Count;
                break;
            case Disease.Smell:
                count = SmellsClouds.Count;
                break;
            case Disease.Bacteries:
                count = LivingBacteriums.Count;
                break;
            case Disease.Black:
                count = BlackTeeth.Count;
                break;
            case Disease.Broken:
                count = BrokenTeeth.Count;
                break;
        }
        return count;
    }

    /// <summary>
    /// Each setter swaps in a new list reference rather than editing the current list, so a caller
    /// still holding the old list no longer affects the counts.
    /// </summary>
    public void SetBlackTeeth(List<Tooth> blackTeeth)
    {
        BlackTeeth = blackTeeth;
    }
    public void SetBadGumTeeth(List<Tooth> badGumTeeth)
    {
        BadGumTeeth = badGumTeeth;
    }
    public void SetBrokenTeeth(List<Tooth> brokenTeeth)
    {
        BrokenTeeth = brokenTeeth;
    }
    public void SetCariesTeeth(List<Tooth> cariesTeeth)
    {
        CariesTeeth = cariesTeeth;
    }
    public void SetYellowTeeth(List<Tooth> yellowTeeth)
    {
        YellowTeeth = yellowTeeth;
    }
    public void SetGarbageTeeth(List<Tooth> garbageTeeth)
    {
        GarbageTeeth = garbageTeeth;
    }
    public void SetScurfTeeth(List<Tooth> scurfTeeth)
    {
        ScurfTeeth = scurfTeeth;
    }
    public void SetSealNecessityTeeth(List<Tooth> sealNecessityTeeth)
    {
        SealNecessityTeeth = sealNecessityTeeth;
    }
    public void SetLightNecessityTeeth(List<Tooth> lightNecessityTeeth)
    {
        LightNecessityTeeth = lightNecessityTeeth;
    }
    public void SetLivingBacteriums(List<Bacterium> livingBacteriums)
    {
        LivingBacteriums = livingBacteriums;
    }
    public void SetGlobalAnesthesiaPoints(List<ParticleSystem> globalAnesthesiaPoints)
    {
        GlobalAnesthesiaPoints = globalAnesthesiaPoints;
    }
    public void SetSmellsClouds(List<SmellsCloud> smellsClouds)
    {
        SmellsClouds = smellsClouds;
    }

    public void SetDisabledTeeth(List<Tooth> disabledTeeth)
    {
        DisabledTeeth = disabledTeeth;
    }
    /// <summary>
    /// The flag setters overwrite the value with no checks, and nothing else in this class is
    /// computed from the flags.
    /// </summary>
    public void SetWaterNecessity(bool waterNecessity)
    {
        IsNeedWater = waterNecessity;
    }
    public void SetSalviaInMouth (bool isSalviaInMouth)
    {
        IsSalviaInMouth = isSalviaInMouth;
    }
    public void SetAllDiseasesCaried(bool asAllDiseasedCaried)
    {
        AreAllDiseasesCaried = asAllDiseasedCaried;
    }
    public void SetAreBracketsInstalled(bool areBracketsInstalled)
    {
        AreBracketsInstalled = areBracketsInstalled;
    }
}
