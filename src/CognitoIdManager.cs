/*
 * Gets an AWS Cognito identity once asset bundles finish loading and decides which player ID the
 * game server uses. Init reads the "Reset" preference and passes it to CreateCognito.
 * CreateCognito sets up the AWS Unity initializer and the credentials, and on reset clears the
 * cached identity and the stored linked ID. It then fetches the identity asynchronously; the
 * callback picks the stored linked ID or the fetched one for ServerConnectionConfig.p1ID and
 * requests the profile. GetCognitoId makes the same choice later, and SetFBConnectedID replaces
 * and persists the linked ID.
 */
using System;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using UnityEngine;

public class CognitoIdManager : MonoBehaviour
{
    CognitoAWSCredentials credentials;
    public GameObject dummy;

    private const string COGNITO_ID_FB = "CognitoIdFB";
    private string CognitoIdFB;
    private string CognitoId = string.Empty;

    public static CognitoIdManager Instance;

    private void Awake()
    {
        // Other classes, such as the matchmaking connection, reach the manager through this field;
        // the latest Awake wins.
        Instance = this;
    }

    private void Start()
    {
        // Init runs every time BundlesLoadedEvent fires, so each firing creates new credentials
        // and fetches the identity again.
        NotificationCenter.Instance.BundlesLoadedEvent += Init;
    }

    private void OnDestroy()
    {
        NotificationCenter.Instance.BundlesLoadedEvent -= Init;
    }

    private void Init()
    {
        // Only the exact string "true" takes the reset path; a missing key or any other value
        // passes false.
        bool useOldId = PlayerPrefs.GetString("Reset") == "true";
        CreateCognito(useOldId);
    }

    public void CreateCognito(bool resetOld)
    {
        // The initializer is attached to dummy only once, so repeated calls reuse it.
        if (!dummy.GetComponent<Amazon.UnityInitializer>())
        {
            Amazon.UnityInitializer.AttachToGameObject(dummy);
        }

        Amazon.AWSConfigs.HttpClient = Amazon.AWSConfigs.HttpClientOption.UnityWebRequest;
        credentials = new CognitoAWSCredentials("eu-west-1:IDENTITY_POOL_ID", RegionEndpoint.EUWest1);

        if (resetOld)
        {
            Debug.Log("Reset acc");
            if (PlayerPrefs.HasKey(COGNITO_ID_FB))
            {
                PlayerPrefs.DeleteKey(COGNITO_ID_FB);
            }

            // Writing "false" back makes the reset happen once; the next Init passes false.
            PlayerPrefs.SetString("Reset", "false");
            credentials.Clear();
        }

        // On failure the callback logs and returns, so CognitoId and p1ID keep their earlier
        // values and no profile request is made.
        credentials.GetIdentityIdAsync(result =>
        {
            if (result.Exception != null)
            {
                Debug.LogError("GetIdentityIdAsync failed: " + result.Exception);
                return;
            }

            // A "region:guid" identity is stored as "region-guid".
            CognitoId = result.Response.Replace(':', '-');

            // The linked ID wins only when one is saved and Login.useLocalSave is false.
            if (PlayerPrefs.HasKey(COGNITO_ID_FB) && !Login.useLocalSave)
            {
                CognitoIdFB = PlayerPrefs.GetString(COGNITO_ID_FB);
                ServerConnectionConfig.p1ID = CognitoIdFB;
                Debug.Log("Your CognitoId: " + credentials.GetIdentityId());

                ProfileController.Instance.GetProfile(true);

            }
            else
            {
                ServerConnectionConfig.p1ID = CognitoId;
                Debug.Log("Your CognitoId: " + credentials.GetIdentityId());

                ProfileController.Instance.GetProfile(true);

            }

        }, null);
    }

    public string GetCognitoId()
    {
        // Until the identity callback succeeds, CognitoId is empty, so this returns an empty
        // string.
        if (string.IsNullOrEmpty(CognitoIdFB) || Login.useLocalSave)
        {
            return CognitoId.Replace(':', '-');
        }

        return CognitoIdFB.Replace(':', '-');
    }

    public bool IsPlayerCognito(string cognito)
    {
        return cognito == GetCognitoId();
    }

    public void SetFBConnectedID(string cognitoID)
    {
        CognitoIdFB = cognitoID;
        PlayerPrefs.SetString(COGNITO_ID_FB, CognitoIdFB);
        ServerConnectionConfig.p1ID = CognitoIdFB;
    }

    public bool CheckIfOriginalFacebookAccount()
    {
        // With no linked ID the account counts as original; otherwise the linked ID must equal the
        // fetched ID character for character.
        if (string.IsNullOrEmpty(CognitoIdFB))
        {
            return true;
        }
        else
        {
            return CognitoIdFB.Equals(CognitoId);
        }
    }
}
