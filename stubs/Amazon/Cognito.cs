// Stand-in for the AWS SDK for Unity's Cognito identity (Amazon, Amazon.CognitoIdentity, Amazon.Runtime; service
// not available here): an identity id in the pool's "region:guid" form, made on first use and kept in PlayerPrefs
// across starts until Clear.
using System;
using UnityEngine;

namespace Amazon
{
    public class UnityInitializer : MonoBehaviour
    {
        public static void AttachToGameObject(GameObject gameObject) { gameObject.AddComponent<UnityInitializer>(); }
    }

    public static class AWSConfigs
    {
        public enum HttpClientOption { UnityWWW, UnityWebRequest }
        public static HttpClientOption HttpClient { get; set; }
    }

    public class RegionEndpoint
    {
        public static readonly RegionEndpoint EUWest1 = new RegionEndpoint("eu-west-1");
        public string SystemName { get; }
        RegionEndpoint(string systemName) { SystemName = systemName; }
    }
}

namespace Amazon.Runtime
{
    public class AsyncOptions { }
}

namespace Amazon.CognitoIdentity
{
    public class AmazonCognitoIdentityResult<T>
    {
        public T Response { get; }
        public Exception Exception { get; }
        public AmazonCognitoIdentityResult(T response) { Response = response; }
    }

    public delegate void AmazonCognitoIdentityCallback<T>(AmazonCognitoIdentityResult<T> result);

    public class CognitoAWSCredentials
    {
        readonly string key;
        readonly string region;

        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            key = "CognitoIdentity:" + identityPoolId;
            this.region = region.SystemName;
        }

        public string GetIdentityId()
        {
            string id = PlayerPrefs.GetString(key);
            if (string.IsNullOrEmpty(id))
            {
                id = region + ":" + Guid.NewGuid();
                PlayerPrefs.SetString(key, id);
                PlayerPrefs.Save();
            }
            return id;
        }

        public void GetIdentityIdAsync(AmazonCognitoIdentityCallback<string> callback, Amazon.Runtime.AsyncOptions options = null)
        {
            // The callback runs before this method returns and never carries an Exception, whereas
            // the AWS SDK answers later, after asking the Cognito service.
            callback(new AmazonCognitoIdentityResult<string>(GetIdentityId()));
        }

        public void Clear() { PlayerPrefs.DeleteKey(key); }
    }
}
