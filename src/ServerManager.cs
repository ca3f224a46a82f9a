/*
 * Posts the game's key, secret and build version as JSON to a fixed lookup endpoint, then stores
 * the returned base URL on GameManager. It is a coroutine and runs only when passed to
 * StartCoroutine. The callback fires after either outcome, and by then _serverBaseUrl holds a URL
 * or is empty.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;

public class ServerManager : MonoBehaviour
{
    public const string Address = "https://proxy.game-lookup.example";
    public const string GetProxyURL = "/api/URL/GetUrl";

    private UTF8Encoding _encode;
    private Dictionary<string, string> _serverHeader;

    public System.Collections.IEnumerator ProxyURL(UnityEngine.Events.UnityAction callback)
    {
        _encode = new UTF8Encoding();

        string jsonData = JsonConvert.SerializeObject(new URLRequest(GameManager.Instance._serverkey, GameManager.Instance._serverSecret, GameManager.Instance._buildVersion));
        var url = string.Format("{0}{1}", Address, GetProxyURL).Trim();

        _serverHeader = new Dictionary<string, string>();
        _serverHeader.Add("Content-Type", "application/json");

        var serverRequest = new WWW(url, _encode.GetBytes(jsonData), _serverHeader);
        yield return serverRequest;

        // A transport error and a non-SUCCESS response code both set the base URL to empty rather
        // than leaving the old value.
        if (serverRequest.error != null)
        {
            GameManager.Instance._serverBaseUrl = string.Empty;
        }
        else
        {

            URLResponse response = JsonConvert.DeserializeObject<URLResponse>(serverRequest.text);

            if (!response.ResponseCode.Code.Equals("SUCCESS"))
            {
                GameManager.Instance._serverBaseUrl = string.Empty;
            }
            else
            {
                GameManager.Instance._serverBaseUrl = response.URL;
            }
        }

        serverRequest.Dispose();
        // The callback also runs on failure, so callers have to check for an empty base URL.
        callback();
    }
}
