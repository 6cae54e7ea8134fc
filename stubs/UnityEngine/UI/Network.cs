// Stand-in for Unity's legacy UnityEngine.Network.player (engine not available headless): the device address,
// which never changes here.
namespace UnityEngine
{
    public struct NetworkPlayer
    {
        public string ipAddress => "127.0.0.1";
    }

    public static class Network
    {
        public static NetworkPlayer player => default(NetworkPlayer);
    }
}
