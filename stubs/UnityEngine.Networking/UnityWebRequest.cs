// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity is not on this machine): the request
// is answered by the WWW stand-in when sent: a local path or file:// at once, localhost over
// HTTP, any other address with an error, as with no network.
namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        readonly string _url;

        UnityWebRequest(string url)
        {
            _url = url;
            downloadHandler = new DownloadHandler();
        }

        public DownloadHandler downloadHandler { get; private set; }

        // The WWW stand-in's error once sent, null when the read succeeded.
        public string error { get { return downloadHandler.www == null ? null : downloadHandler.www.error; } }

        public void Dispose() { }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            downloadHandler.www = new WWW(_url);
            return new UnityWebRequestAsyncOperation();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() : base(null)
        {
            isDone = true;
            progress = 1f;
        }
    }

    public class DownloadHandler
    {
        internal WWW www;

        public string text { get { return www == null ? "" : www.text; } }
    }
}
