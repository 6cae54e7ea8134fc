// Stand-in for deltaDNA's Engage service (the SDK stand-in asks the Engage URL, a named host that GAME_SERVER sends
// here): a decision point is answered from data.json's engagements (parameters and an image), else with nothing.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        JToken Engage(JObject request)
        {
            JToken found = data["engagements"].FirstOrDefault(e => (string)e["decisionPoint"] == (string)request["decisionPoint"]);
            var answer = new JObject { ["parameters"] = found?["parameters"]?.DeepClone() ?? new JObject() };
            if (found?["image"] != null) answer["image"] = found["image"].DeepClone();
            return answer;
        }

        /// <summary>Test hook: the player has finished a match (a defeat), as offers for players who played ask.</summary>
        public void GiveFinishedMatch(string playerId)
        {
            lock (gate) Find(playerId).defeat++;
        }
    }
}
