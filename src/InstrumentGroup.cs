/*
 * Holds the instruments of one InstrumentsGroupType together with the group's priority and its
 * state, which moves from WasNotUsed through UsingNow to WasUsed. CheckGroupInstruments reports
 * whether every instrument has finished.
 */
#region

using System.Collections.Generic;
using System.Linq;

#endregion

public class InstrumentGroup
{
  public InstrumentGroup(InstrumentsGroupType typeOfGroup, int groupPriority, List<BaseInstrument> groupInstrument)
  {
    GroupInstruments = groupInstrument;
    TypeOfGroup = typeOfGroup;
    GroupPriority = groupPriority;
    // Every group starts as WasNotUsed; the state is the only member that code outside the class
    // can set.
    GroupState = InstrumentGroupState.WasNotUsed;
  }

  public List<BaseInstrument> GroupInstruments { get; private set; }
  public int GroupPriority { get; private set; }
  public InstrumentsGroupType TypeOfGroup { get; private set; }
  public InstrumentGroupState GroupState { get; set; }

  #region Methods

  /// <summary>
  /// Добавляет инструмент в группу
  /// </summary>
  /// <param name="instrumentToAdd"></param>
  public void AddInstrumentToGroup(BaseInstrument instrumentToAdd)
  {
    GroupInstruments.Add(instrumentToAdd);
  }

  /// <summary>
  /// Обновляет необходимость использования инструмента, и возвращает отметку об окончании использования всех инструментов.
  /// </summary>
  /// <param name="updatedMouthStatistics"></param>
  /// <returns></returns>
  public bool CheckGroupInstruments(MouthStatistic updatedMouthStatistics)
  {
    // Every instrument is checked, with no early exit, so each one refreshes its state even after
    // an unfinished one is found. An empty group reports true.
    var allIstrumentsUsed = true;
    for (var i = 0; i < GroupInstruments.Count; i++)
    {
      var instrument = GroupInstruments[i];

      instrument.CheckInstrumentNecessary(updatedMouthStatistics, TypeOfGroup);

      if (instrument.UsingStateOfInstument != InstrumentState.TreatmentEnd)
      {
        allIstrumentsUsed = false;
      }
    }
    return allIstrumentsUsed;
  }

  public void SortInstrumentsByOrder()
  {
    // OrderBy is stable and builds a new list, so instruments with equal priority keep their order
    // and the list passed to the constructor is no longer the one held.
    GroupInstruments = GroupInstruments.OrderBy(instrument => instrument.InstrumentPriority).ToList();
  }

  #endregion
}
