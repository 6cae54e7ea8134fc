// Stand-in for the SocketIO plugin's SocketIOEvent (plugin not available headless): an event's name, its data as a
// JSONObject and the same data as JSON text.
namespace SocketIO
{
    public class SocketIOEvent
    {
        public string name { get; set; }
        public JSONObject data { get; set; }
        public string rawJson { get; set; }

        public SocketIOEvent(string name, JSONObject data = null, string rawJson = null)
        {
            this.name = name;
            this.data = data;
            this.rawJson = rawJson;
        }
    }
}
