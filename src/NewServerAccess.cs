using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Requests to the users API: the body is the result itself, and a failure is an HTTP code with a
/// ResponseErrorClass body. A registered profile sends its token with every request.
/// </summary>
public class NewServerAccess : MonoBehaviour {

    public static string OsType = "android";
    public static string StoreId = "1";

    public void Request<T>(string url, int timeout, Action<T, ResponseStatusClass, ResponseErrorClass> callback, bool showLoading, string[] postKeys, string[] postValues)
    {
        WWWForm form = new WWWForm();
        // The client-config request posts no fields.
        if (postKeys != null)
        {
            for (int i = 0; i < postKeys.Length; i++)
            {
                form.AddField(postKeys[i], postValues[i]);
            }
        }
        // Every request carries the app version, as the play server's forms do (ServerAccess).
        form.AddField("ver", Application.version);
        Send(UnityWebRequest.Post(url, form), timeout, callback, showLoading);
    }

    public void GetRequest<T>(string url, int timeout, Action<T, ResponseStatusClass, ResponseErrorClass> callback, bool showLoading, string[] keys, string[] values)
    {
        Send(UnityWebRequest.Get(url + BuildGetForm(keys, values) + (keys.Length == 0 ? "?" : "&") + "ver=" + Application.version), timeout, callback, showLoading);
    }

    /// <summary>
    /// Builds the query part, e.g. keys {"a","b"} and values {"1","x y"} give "?a=1&b=x%20y".
    /// </summary>
    public string BuildGetForm(string[] keys, string[] values)
    {
        StringBuilder query = new StringBuilder();
        for (int i = 0; i < keys.Length; i++)
        {
            query.Append(i == 0 ? "?" : "&");
            query.Append(Uri.EscapeDataString(keys[i])).Append("=").Append(Uri.EscapeDataString(values[i]));
        }
        return query.ToString();
    }

    /// <summary>
    /// SHA-256 of the UTF-8 text, as lower-case hex.
    /// </summary>
    public static string Sum(string text)
    {
        byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(text));
        return Convert.ToHexString(hash).ToLowerInvariant();
    }

    private void Send<T>(UnityWebRequest request, int timeout, Action<T, ResponseStatusClass, ResponseErrorClass> callback, bool showLoading)
    {
        if (showLoading)
        {
            Linker.Link.LoadPanel.Show("در حال اتصال...");
        }
        request.timeout = timeout;
        if (GameManager.Profile.NewOnline != null && GameManager.Profile.NewOnline.IsRegister)
        {
            request.SetRequestHeader("Authorization", "Bearer " + GameManager.Profile.NewOnline.token);
        }
        StartCoroutine(CheckReqResult(request, callback, showLoading));
    }

    IEnumerator CheckReqResult<T>(UnityWebRequest request, Action<T, ResponseStatusClass, ResponseErrorClass> callback, bool showLoading)
    {
        yield return request.SendWebRequest();

        ResponseStatusClass status = new ResponseStatusClass();
        status.ResponseCode = request.responseCode;
        status.HttpError = request.error == "Request timeout" || request.error == "Cannot resolve destination host" || request.error == "Unknown Error";

        T result = default(T);
        ResponseErrorClass err = null;
        string text = request.downloadHandler.text;
        request.Dispose();
        if (status.OkStatus && !status.HttpError)
        {
            try
            {
                if (typeof(T) == typeof(string))
                    result = (T)(object)text;
                else
                    result = JsonUtility.FromJson<T>(text.Trim());
            }
            catch (Exception)
            {
                status.InternalError = true;
            }
        }
        else if (!string.IsNullOrEmpty(text))
        {
            try
            {
                err = JsonUtility.FromJson<ResponseErrorClass>(text.Trim());
            }
            catch (Exception)
            {
                err = null;
            }
        }

        // Hidden before the callback, as ServerAccess does, so a callback may show it again.
        if (showLoading)
        {
            Linker.Link.LoadPanel.Hide();
        }
        if (callback != null)
        {
            callback(result, status, err);
        }
    }
}
