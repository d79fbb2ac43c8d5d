/*
 * Picks one of two privacy buttons at start from the device's UTC offset. If the offset's
 * whole-hour part is 0 to 4, for example UTC+2, the privacyButtonMenu button is shown; otherwise,
 * for example UTC-5, privacyButtonMenuOff is shown.
 */
using UnityEngine;

public class PrivacyButtonManager : MonoBehaviour
{
    public GameObject privacyButtonMenu;
    public GameObject privacyButtonMenuOff;

    private void Start()
    {
        System.TimeZone zone = System.TimeZone.CurrentTimeZone;
        System.TimeSpan offset = zone.GetUtcOffset(System.DateTime.Now);

        if (offset.Hours > -1 && offset.Hours < 5)
        {
            NGUITools.SetActive(privacyButtonMenu, true);
            NGUITools.SetActive(privacyButtonMenuOff, false);
        }
        else
        {
            NGUITools.SetActive(privacyButtonMenu, false);
            NGUITools.SetActive(privacyButtonMenuOff, true);
        }
    }

}
