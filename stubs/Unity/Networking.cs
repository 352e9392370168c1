// Stand-in for Unity's scene manager and web requests. UnityWebRequest really posts the form over
// HTTP; the setting GAME_SERVER (e.g. http://127.0.0.1:5080), when set, takes the place of the
// URL's scheme and host.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Host.sceneToLoad = sceneName;
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        /// <summary>
        /// Every request here times out after ten seconds, unlike Unity, whose requests have no
        /// timeout unless timeout is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        internal static int inFlight;

        string url;
        WWWForm form;
        public Result result;
        public string error;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Post(string uri, WWWForm postData)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (!string.IsNullOrEmpty(server))
            {
                // Only the path and query of the game's URL are kept.
                uri = server.TrimEnd('/') + new Uri(uri).PathAndQuery;
            }
            return new UnityWebRequest { url = uri, form = postData };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Interlocked.Increment(ref inFlight);
            return new UnityWebRequestAsyncOperation { task = Send() };
        }

        async Task Send()
        {
            try
            {
                using var response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                if (result == Result.ProtocolError)
                {
                    error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
            finally
            {
                Interlocked.Decrement(ref inFlight);
            }
        }

        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandler
    {
        public string text = "";
    }
}
