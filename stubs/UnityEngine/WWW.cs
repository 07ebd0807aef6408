// Plain stand-in of Unity's API for running the game without the engine: WWW as a real HTTP GET (HttpClient, default proxy) off the main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly List<WWW> pending = new List<WWW>();
        /// <summary>How long a frame waits at most for requests begun before it (see Engine.Frame).</summary>
        public static TimeSpan FrameWaitLimit = TimeSpan.FromSeconds(10);
        readonly Task task;
        volatile bool done;
        byte[] data;
        string failure;

        public WWW(string url)
        {
            task = Task.Run(() => Fetch(url));
            lock (pending) pending.Add(this);
        }

        async Task Fetch(string address)
        {
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };   // default handler: HttpClient.DefaultProxy
                using HttpResponseMessage response = await client.GetAsync(address).ConfigureAwait(false);
                data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { failure = e.InnerException?.Message ?? e.Message; data ??= Array.Empty<byte>(); }
            finally { done = true; }
        }

        public bool isDone => done;
        public string text => done && data != null ? Encoding.UTF8.GetString(data) : "";
        /// <summary>Null on success; the failure or "code reason" on a non-success status.</summary>
        public string error => done ? failure : null;
        public override bool keepWaiting => !done;
        /// <summary>No images here: the texture keeps its size.</summary>
        public void LoadImageIntoTexture(Texture2D texture) { }

        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

        /// <summary>Lets requests begun before this frame finish first, so a local request takes about a frame, as on a device.</summary>
        internal static void WaitForPending()
        {
            WWW[] list;
            lock (pending) { list = pending.ToArray(); pending.Clear(); }
            DateTime limit = DateTime.UtcNow + FrameWaitLimit;
            foreach (WWW w in list)
            {
                TimeSpan left = limit - DateTime.UtcNow;
                if (left > TimeSpan.Zero) w.task.Wait(left);
            }
        }

        internal static void ClearPending() { lock (pending) pending.Clear(); }
    }
}
