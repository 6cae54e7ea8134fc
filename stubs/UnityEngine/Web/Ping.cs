// Stand-in for Unity's UnityEngine.Ping (engine not available headless): no outside address is reached; the time is
// that of a TCP connect to where the address is routed (GAME_SERVER for a named or outside host), -1 when unreachable.
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class Ping
    {
        readonly Task task;
        int measured = -1;
        readonly int startFrame = Time.frameCount;

        readonly string ip;
        public bool isDone { get { return task.IsCompleted && Time.frameCount > startFrame; } }
        public int time { get { return isDone ? measured : -1; } }

        public Ping(string address)
        {
            ip = address;
            task = WebSettings.Run(Measure);
        }

        async Task Measure()
        {
            try
            {
                Uri target = WebSettings.Route("http://" + ip + "/");
                var clock = Stopwatch.StartNew();
                using (var client = new TcpClient()) await client.ConnectAsync(target.Host, target.Port);
                measured = (int)clock.ElapsedMilliseconds;
            }
            catch (Exception) { }
        }
    }
}
