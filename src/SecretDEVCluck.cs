/*
 * Counts DevCheat calls. On exactly the seventh call it shows a confirmation modal and marks the
 * user as a developer in analytics. Further calls do nothing more, because the counter is only
 * equal to 7 once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SecretDEVCluck : MonoBehaviour
{
    int devCheatCounter = 0;

    public void DevCheat()
    {
        devCheatCounter++;

        if (devCheatCounter == 7)
        {
            ModalUI.singleton.SetModalText("1337 DEV", "u can has dev now, thx bro. Je bent nu te onderscheiden als dev in de analytics.", Localisation.StringForKey(LocaleKey.ModalConfirmButtonTitleOk));
            ModalUI.singleton.ShowModal();

            CustomAnalytics.singleton.MakeDeveloper();
        }
    }
}
