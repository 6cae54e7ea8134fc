/*
 * Copies the current player's profile values and an identity id into a metadata dictionary, sets
 * the support name with an empty email, then opens a support conversation carrying that metadata.
 */
using UnityEngine;

using Helpshift;

using System.Collections.Generic;

public class HelpshiftContact : MonoBehaviour
{
    public static void DisplayContact ()
    {
        HelpshiftSdk sdk = HelpshiftSdk.getInstance();

        var data = ProfileController.Instance.playerProfile;

        Dictionary<string, object> customMetaData = new Dictionary<string, object>();
        customMetaData.Add("name", data.name);
        customMetaData.Add("xp", data.xp);
        customMetaData.Add("level", data.level);
        customMetaData.Add("coins", data.coins);
        customMetaData.Add("diamonds", data.diamonds);

        customMetaData.Add("cognitoID", CognitoIdManager.Instance.GetCognitoId());

        sdk.setNameAndEmail(data.name, string.Empty);

        // The same dictionary is registered here and also passed straight to the conversation
        // below.
        sdk.updateMetaData(customMetaData);

        sdk.showConversation(customMetaData);
    }
}
