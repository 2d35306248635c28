/*
 * Outside the Windows editor, asks the protection API whether the app is in trial mode; when it
 * is, TrialPrefab is instantiated under the Canvas on the next Update.
 */
using UnityEngine;
using ProtectionApi;

public class MSF : MonoBehaviour
{

    public GameObject TrialPrefab;

    private bool showTrial = false;
    void Start()
    {
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            bool isTrialMode;
            PsaApi.PSA_IsTrialMode(out isTrialMode);
            if (isTrialMode)
            {
                // While "RT" is unset or 1, the run writes a new value and returns, so the trial
                // screen appears only from a later run onward.
                if(PlayerPrefs.GetInt("RT" , 1) == 1)
                {
                    PlayerPrefs.SetInt("RT", 987756);
                    return;
                }
                showTrial = true;
            }
        }
    }

    void Update()
    {
        if (showTrial)
        {
            Instantiate(TrialPrefab, GameObject.Find("Canvas").transform);
            showTrial = false;
        }
    }

    void M(string s)
    {

    }
}
