// Stand-in for Unity's UnityEngine.AssetBundle (engine not available headless): a downloaded bundle is a JSON manifest
// {"name":..., "assets":[{"name":..., "type":"SpriteAtlas"|"Texture2D"|"GameObject"|"AudioClip"|..., "sprites":[...]}]};
// LoadAsset gives a blank placeholder of the asked type and name (missing art included), the same one on each call.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.U2D;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly List<JToken> assets = new List<JToken>();
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal static AssetBundle FromManifest(string json)
        {
            try
            {
                var manifest = (JObject)WebSettings.ParseJson(json);
                var bundle = new AssetBundle { name = (string)manifest["name"] };
                if (manifest["assets"] is JArray list) bundle.assets.AddRange(list);
                return bundle;
            }
            catch (Exception e)
            {
                Debug.LogError("Not an asset bundle manifest: " + e.Message);
                return null;
            }
        }

        // Unity's form: lower-case asset paths with the file extension.
        public string[] GetAllAssetNames()
        {
            return assets.Select(a =>
            {
                string n = (string)a["name"];
                if (n.Contains("/")) return n.ToLowerInvariant();
                string ext = ((string)a["type"]) switch { "SpriteAtlas" => ".spriteatlas", "GameObject" => ".prefab", "AudioClip" => ".wav", _ => ".png" };
                return ("assets/" + name + "/" + n + ext).ToLowerInvariant();
            }).ToArray();
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public Object LoadAsset(string name, Type type)
        {
            if (loaded.TryGetValue(name, out Object done) && type.IsInstanceOfType(done)) return done;
            JToken entry = assets.FirstOrDefault(a => string.Equals((string)a["name"], name, StringComparison.OrdinalIgnoreCase));
            string declaredName = entry == null ? null : (string)entry["type"];
            Type declared = declaredName == null ? null
                : typeof(Object).Assembly.GetType("UnityEngine." + declaredName) ?? typeof(Object).Assembly.GetType("UnityEngine.U2D." + declaredName);
            // A declared type that does not fit the asked type is dropped and a new asset of the
            // asked type is made, where Unity gives null.
            Type t = declared != null && type.IsAssignableFrom(declared) ? declared : type;
            // A request for plain Object with no declared type gets a new GameObject here, whereas
            // Unity returns the stored asset whatever its type.
            if (t == typeof(Object)) t = typeof(GameObject);
            if (t == typeof(Texture)) t = typeof(Texture2D);
            Object asset;
            if (t == typeof(GameObject)) asset = Engine.BuildAsset(() => new GameObject(name));
            else if (t == typeof(Texture2D)) asset = new Texture2D(2, 2) { name = name };
            else if (t == typeof(Sprite)) asset = Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            else asset = (Object)Activator.CreateInstance(t, true);
            asset.name = name;
            if (asset is SpriteAtlas atlas && entry?["sprites"] is JArray sprites)
                foreach (JToken s in sprites) atlas.Declare((string)s);
            return loaded[name] = asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in loaded.Values) DestroyImmediate(o);
            loaded.Clear();
            DestroyImmediate(this);
        }
    }
}
