/*
 * Decides at scene start whether to ask the player for a store rating, using the vote status and
 * victory count in the player profile, and shows the rating popup when that is allowed. Each
 * answer is posted to the server with the current victory count. The first answer, given while the
 * status is Other, sends YES, NO or LATER; later answers send YES1, NO1 or LATER1.
 * CanDisplayRateUsPopup then applies a one-off victory threshold after a first answer and a
 * periodic victory rule after a later answer.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Facebook.Unity;
using Newtonsoft.Json;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using UnityEngine.SceneManagement;

public class RateUsPopupManager : MonoBehaviour
{
    private string appleId = "itms-apps://itunes.apple.com/idYOUR_APP_STORE_ID?mt=8";
    private string androidAppUrl = "market://details?id=com.example.matchgame";

    private void Start()
    {
        
        if (CanDisplayRateUsPopup())
        {
            if (RateUsConfigs.inGameRateUsDisable)
            {
                DisplayCustomRateUsPopUp();
            }
            else
            {
                DisplayCustomRateUsPopUp();
            }
        }
    }

    /// <summary>
    /// Records a yes vote in the same first-or-later form the custom popup uses, then requests the
    /// native review prompt.
    /// </summary>
    private void DisplayInGamePopup()
    {
        VotedType status = GetPlayerVotedStatus();
        if (status == VotedType.Other)
        {
            SendServerPlayerHasRated(VotedType.YES.ToString());
        }
        else
        {
            SendServerPlayerHasRated(VotedType.YES1.ToString());
        }

        NativeReviewRequest.RequestReview();
    }

    private void DisplayCustomRateUsPopUp()
    {
        MNRateUsPopup popup = new MNRateUsPopup(RateUsConfigs.rateUsPopupSetUp.title, RateUsConfigs.rateUsPopupSetUp.description, 
            RateUsConfigs.rateUsPopupSetUp.rateUsButton, RateUsConfigs.rateUsPopupSetUp.noButton, RateUsConfigs.rateUsPopupSetUp.laterButtonText);
        popup.SetAppleId(appleId);
        popup.SetAndroidAppUrl(androidAppUrl);
        // Decline, rate and dismiss each post a vote, and a dismissal is recorded as LATER.
        popup.AddDeclineListener(() =>
        {
            Debug.Log("rate us declined");
            VotedType status = GetPlayerVotedStatus();
            if (status == VotedType.Other)
            {
                SendServerPlayerHasRated(VotedType.NO.ToString());
            }
            else
            {
                SendServerPlayerHasRated(VotedType.NO1.ToString());
            }
        });
        popup.AddRateUsListener(() =>
        {
            VotedType status = GetPlayerVotedStatus();
            if (status == VotedType.Other)
            {
                SendServerPlayerHasRated(VotedType.YES.ToString());
            }
            else
            {
                SendServerPlayerHasRated(VotedType.YES1.ToString());
            }
            Debug.Log("rate us!!!");
        });
        popup.AddDismissListener(() =>
        {
            Debug.Log("remind me later");
            VotedType status = GetPlayerVotedStatus();
            if (status == VotedType.Other)
            {
                SendServerPlayerHasRated(VotedType.LATER.ToString());
            }
            else
            {
                SendServerPlayerHasRated(VotedType.LATER1.ToString());
            }
        });
        popup.Show();
    }

    private bool CanDisplayRateUsPopup()
    {
        // Example for the YES1, NO1 and LATER1 cases with frequency 5: at 10 victories with
        // vote.count 8 the popup may show; at 10 victories with vote.count 10, or at 11 victories,
        // it may not.
        switch (GetPlayerVotedStatus())
        {
            case VotedType.YES:
                return DecideIfPlayerCanDislapyRateUsPopup(RateUsConfigs.disableIfplayerAlredyRated, RateUsConfigs.amountOfRoundForSecondRateUS);
            case VotedType.YES1:
                return CanDislapyRateUsPopupWithFrequency(RateUsConfigs.disableIfplayerAlredyRated, RateUsConfigs.amountOfRoundForThirdRateUS);
            case VotedType.NO:
                return DecideIfPlayerCanDislapyRateUsPopup(RateUsConfigs.disableIfplayerSadNoThanks, RateUsConfigs.amountOfRoundForSecondRateUS);
            case VotedType.NO1:
                return CanDislapyRateUsPopupWithFrequency(RateUsConfigs.disableIfplayerSadNoThanks, RateUsConfigs.amountOfRoundForThirdRateUS);
            case VotedType.LATER:
                // After LATER no disable flag applies, and only the second-popup victory threshold
                // counts.
                return ProfileController.Instance.playerProfile.victory > RateUsConfigs.amountOfRoundForSecondRateUS;
            case VotedType.LATER1:
                return CanDislapyRateUsPopupWithFrequency(false, RateUsConfigs.amountOfRoundForThirdRateUS);
            default:
                // Other, and any status not listed above, uses the first-popup threshold.
                return ProfileController.Instance.playerProfile.victory > RateUsConfigs.amountOfRoundForfirstRateUS;
        }
    }

    private VotedType GetPlayerVotedStatus()
    {
        VotedType status = VotedType.Other;
        try
        {
            // Enum.Parse is case-sensitive; a missing vote, a null status or an unknown status
            // throws, and the result stays Other.
            status = (VotedType)Enum.Parse(typeof(VotedType), ProfileController.Instance.playerProfile.vote.status);
        }
        catch
        {
            Debug.Log("[RateUs] Enum not found");
        }
        return status;
    }

    private void SendServerPlayerHasRated(string status)
    {
        // The path carries the status name and the current victory count; the outcome is only
        // logged.
        string path = $"/profile/{CognitoIdManager.Instance.GetCognitoId()}/vote/{status}/{ProfileController.Instance.playerProfile.victory}";
        HttpHelper.Instance.Request(Method.post, path, e =>
        {
            Debug.Log("[RateUs] succesful status server update " + e);
        },
        e =>
        {
            Debug.Log("[RateUs] server status update  failed " + e);
        });
    }

    private bool DecideIfPlayerCanDislapyRateUsPopup(bool flag, int amountOfRoundsforPopup)
    {
        // Victories must be strictly above the threshold: with a threshold of 3, a player at 4
        // victories qualifies and a player at 3 does not.
        return !flag && ProfileController.Instance.playerProfile.victory > amountOfRoundsforPopup;
    }

    private bool CanDislapyRateUsPopupWithFrequency(bool flag, int frequency)
    {
        // Shows the popup only at victory counts divisible by frequency and skips it when
        // vote.count equals the victory count; a frequency of 0 makes the modulo throw.
        return !flag && ProfileController.Instance.playerProfile.vote.count != ProfileController.Instance.playerProfile.victory && (ProfileController.Instance.playerProfile.victory % frequency == 0);
    }

    private float ChangeiOSStringToFloat(string iOSVersion)
    {
        try
        {
            // Keeps major.minor only when there are at least three parts, so 14.2.1 gives 14.2,
            // while 14.2 or 14 returns 0; the invariant culture makes the dot the decimal
            // separator on any locale.
            string[] iosVersionSplited = iOSVersion.Split('.');
            if(iosVersionSplited.Length > 2)
            {
                string newString = string.Format("{0}.{1}", iosVersionSplited[0], iosVersionSplited[1]);
                return float.Parse(newString, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
       }
        catch(Exception)
        {
            Debug.LogError("[Rate us] You are sign not recognizable device");
        }
        return 0;
    }
}
