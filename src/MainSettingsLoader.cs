/*
 * Downloads the public settings when a profile arrives, fills the shared settings store, then has
 * each config class parse its own entry. Order matters: the store is set before any SetConfig
 * call. The loaded flag, the loading-blur callback and the downloaded notification run only after
 * every parser has finished without throwing.
 */
using UnityEngine;
using Newtonsoft.Json;

public class MainSettingsLoader : MonoBehaviour
{
    public static MainSettingsLoader Instance;

    public static bool areSettingsLoaded = false;

    void Start()
    {
        if (Instance == null)
            Instance = this;

        NotificationCenter.Instance.ProfileReceivedMessageEvent += LoadSettings;
    }

    void OnDestroy()
    {
        NotificationCenter.Instance.ProfileReceivedMessageEvent -= LoadSettings;
    }

    public void LoadSettings()
    {
        // Once a load succeeds, later profile notifications return here. A failed load leaves the
        // flag false, so the next notification tries again.
        if (areSettingsLoaded) return;

        var lobbyApi = ProfileController.Instance.lobbyApi;
        // Placeholders 0, 2 and 3 take the app version, host and port. Argument 1, the Cognito id,
        // is not referenced by the format string.
        WWW request = new WWW(string.Format("http://{2}:{3}/gs/{0}/public-configs",
                                            AppConfig.appVersion, CognitoIdManager.Instance.GetCognitoId(),
                                            ServerConnectionConfig.ip, ServerConnectionConfig.port));

        lobbyApi.WWWRequest(request, wwwResponse =>
        {
            var response = string.Empty;
            // An exception from any parser skips the rest of the steps, including setting the
            // flag, and is only logged.
            try
            {
                response = wwwResponse.text;
                Debug.Log("Data found " + response);
                MainConfigResponse configs = JsonConvert.DeserializeObject<MainConfigResponse>(response);

                MatchupFriendsSettings.SetConfig(configs.data);
                Debug.Log("Success, " + MatchupFriendsSettings.configs[0].description);

                BoosterEnergyConfig.SetConfig();
                BoostersConfig.SetConfig();
                CardsPricesConfig.SetConfig();
                CardsDuplicatesPricesConfig.SetConfig();
                VictoryChestCoinsConfig.SetConfig();
                TutorialGiftboxConfig.SetConfig();
                GameplayDelaysConfig.SetConfig();
                FeatureStatusConfig.SetConfig();
                GameLiftEndPointConfig.SetConfig();
                RateUsConfigs.SetConfig();
                AdsMonetizationConfig.SetConfig();

                areSettingsLoaded = true;

                BlurUI.UndarkenAferLoading?.Invoke();

                NotificationCenter.Instance.OnConfigsDownloaded();

            }
            catch (System.Exception e)
            {
                Debug.Log("Success? not!, " + e.Message);
            }
        }, failure =>
        {
            Debug.Log("Request failed " + failure.error);
        });
    }
}
