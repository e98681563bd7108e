/*
 * Applies the light to whatever its trigger overlaps, on every physics step that the overlap
 * lasts.
 */
using OBTAVEL.Audio;
using UnityEngine;

public class LightHead : MonoBehaviour
{

    #region Data Variables
    private Light _light;
    #endregion

    #region Unity Messages
    #endregion

    #region Custom Methods

    public void InitLightHead(Light light)
    {
        _light = light;
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        Tooth toothToLight = null;

        // The seal check and the tooth check are independent, so one collider can pass both. Each
        // call repeats every step for as long as CanLight or NeedToLight stays true.
        if (collision.tag == "Seal")
        {
            var seal = collision.GetComponent<SealState>();
            if (seal.CanLight == true)
            {
                seal.AttachedTooth.LightSeal();
            }

        }

       if (collision.gameObject.layer == 25)
        {
            toothToLight = collision.GetComponent<Tooth>();
            if (toothToLight != null && collision.GetComponent<Tooth>().NeedToLight)
            {
                toothToLight.LightBrokenPart();
            }
        }
    }

    #endregion
}
