// Stand-in for the SocketIO plugin's JSONObject (plugin not available headless): a JSON tree backed by Newtonsoft's
// JToken; unparsable text gives a null value, as the library does.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class JSONObject
{
    internal readonly JToken token;

    public JSONObject() { token = JValue.CreateNull(); }
    public JSONObject(string json)
    {
        try { token = WebSettings.ParseJson(json); }
        catch (JsonException) { token = JValue.CreateNull(); }
    }
    internal JSONObject(JToken token) { this.token = token; }

    public override string ToString() { return token.ToString(Formatting.None); }
}
