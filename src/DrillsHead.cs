/*
 * Passes the drill head's trigger contacts to Drill. Once initialised, and while the drill is
 * neither AtStart nor Disabled, touching a Caries-tagged collider starts drilling its attached
 * tooth with the default duration.
 */
using UnityEngine;

public class DrillsHead : MonoBehaviour
{
    #region Variables Data
    private Drill _drill;
    #endregion

    #region Unity Messages
    #endregion

    #region Custom Methods
    public void InitDrillHead(Drill drill)
    {
        _drill = drill;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (_drill != null && _drill.TreatmentState != TreatmentState.AtStart)
        {
            if (coll.tag == "Caries" && _drill.TreatmentState != TreatmentState.Disabled)
            {
                var cariesTooth = coll.gameObject.GetComponent<Caries>().AttachedTooth;
                _drill.StartDrill(cariesTooth);
            }
        }
    }
    #endregion
}
