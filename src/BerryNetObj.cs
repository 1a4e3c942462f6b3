using System;
using System.Collections.Concurrent;
using System.Net.Http;
using UnityEngine;

/// <summary>
/// Posts requests to the game server. Made on first use and kept across scenes; replies and
/// failures wait in a queue that Update hands to the callers, so they run on the main thread.
/// </summary>
public class BerryNetObj : MonoBehaviour
{
    private static BerryNetObj instance;
    private static HttpClient client = new HttpClient { DefaultRequestHeaders = { ConnectionClose = true } };
    private ConcurrentQueue<Action> replies = new ConcurrentQueue<Action>();

    public static BerryNetObj Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("BerryNetObj");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<BerryNetObj>();
            }
            return instance;
        }
    }

    /// <summary>
    /// The body is one packet built from getParams' result: an int (AddInt), a string (AddString)
    /// or a MessageData (its bytes as they are). The reply body goes to onBytes; a non-success
    /// status or a failed connection goes to onError as text.
    /// </summary>
    public void HttpPostBytes(string url, Action<byte[]> onBytes, Action<string> onError, Func<object> getParams)
    {
        object param = getParams();
        MessageData body = param as MessageData;
        if (body == null)
        {
            body = new MessageData();
            if (param is int)
            {
                body.AddInt((int)param);
            }
            else
            {
                body.AddString((string)param);
            }
        }
        Post(url, body.ToDataBytes(), onBytes, onError);
    }

    private async void Post(string url, byte[] body, Action<byte[]> onBytes, Action<string> onError)
    {
        try
        {
            HttpResponseMessage response = await client.PostAsync(url, new ByteArrayContent(body));
            byte[] bytes = await response.Content.ReadAsByteArrayAsync();
            if (response.IsSuccessStatusCode)
            {
                replies.Enqueue(() => onBytes(bytes));
            }
            else
            {
                string error = (int)response.StatusCode + " " + response.ReasonPhrase;
                replies.Enqueue(() => onError(error));
            }
        }
        catch (Exception e)
        {
            replies.Enqueue(() => onError(e.Message));
        }
    }

    void Update()
    {
        Action reply;
        while (replies.TryDequeue(out reply))
        {
            reply();
        }
    }
}
