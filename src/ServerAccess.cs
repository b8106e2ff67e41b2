/*
 * Sends HTTP requests through coroutines and reports each outcome to a callback as a result, a
 * status flag and an httpError flag. PhpRequest can show a loading panel and then starts
 * CheckReqResult. CheckReqResult builds either a POST, using BuildForm to append device and
 * profile fields, or a GET. It then parses the JSON body, hides the panel and calls back. Download
 * polls a GET every frame against its own timer and returns the raw bytes in a
 * DownloadResponseClass tagged with the caller's id.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

public class ServerAccess : MonoBehaviour
{
    /// <summary>
    /// Returns at once, and the callback fires later from the coroutine, so callers must treat the
    /// result as asynchronous.
    /// </summary>
    public void PhpRequest<T>(string fileAddress, int timeOut, Action<T, bool, bool> callBack, bool showLoading = false, string[] postVars = null, string[] postValues = null, bool defMode = true)
    {
        if (showLoading)
        {
            Linker.Link.LoadPanel.Show("در حال اتصال...");
        }

        StartCoroutine(CheckReqResult<T>(timeOut, fileAddress, callBack, showLoading, postVars, postValues, defMode));
    }

    IEnumerator CheckReqResult<T>(int timeOut, string fileAddress, Action<T, bool, bool> callBack, bool showLoading, string[] postVars = null, string[] postValues = null, bool defMode = true)
    {
        UnityWebRequest request;
        // A POST is chosen only when postValues is non-null, and BuildForm then walks postVars.
        if (postValues != null)
            request = UnityWebRequest.Post(fileAddress, BuildForm(postVars, postValues));
        else
            request = UnityWebRequest.Get(fileAddress);

        T result = default(T);
        bool httpError = false;
        bool status = false;

        request.timeout = timeOut;

        yield return request.SendWebRequest();

        // Only exactly 200 is parsed. For any other code status stays false, and httpError is set
        // only for the three listed error strings, so a 500 reports (default, false, false).
        if (request.responseCode == 200)
        {
            try
            {
                // defMode expects a wrapper carrying Result and Status. Otherwise the whole body
                // is read as T and success is assumed. A parse exception leaves status false.
                if (defMode)
                {
                    ServerResponseClass<T> response = JsonUtility.FromJson<ServerResponseClass<T>>(request.downloadHandler.text.Trim());
                    result = response.Result;
                    status = response.Status;
                }
                else
                {
                    result = JsonUtility.FromJson<T>(request.downloadHandler.text.Trim());
                    status = true;
                }
            }
            catch (Exception)
            {
                status = false;
            }
        }
        else if (request.error == "Request timeout" || request.error == "Cannot resolve destination host" || request.error == "Unknown Error")
        {
            httpError = true;
        }

        // The request is disposed before the callback, so everything needed from it has already
        // been copied out.
        request.Dispose();

        // Matches the Show in PhpRequest, so the panel closes on every outcome.
        if (showLoading)
        {
            Linker.Link.LoadPanel.Hide();
        }
        callBack(result, status, httpError);
    }

    // Download a file from the server
    public void Download(int dlId, float timeOut, string fileAddress, Action<DownloadResponseClass, bool, bool> callBack)
    {
        StartCoroutine(DownloadReq(dlId, timeOut, fileAddress, callBack));
    }
    private IEnumerator DownloadReq(int dlId, float timeOut, string fileAddress, Action<DownloadResponseClass, bool, bool> callBack)
    {
        UnityWebRequest request = UnityWebRequest.Get(fileAddress);

        float timer = 0;
        bool httpError = false;
        bool status = false;
        // The result carries dlId even on failure, letting the callback tell concurrent downloads
        // apart.
        DownloadResponseClass result = new DownloadResponseClass(dlId);

        request.Send();

        // The timer adds Time.deltaTime each frame, so timeOut is counted in game seconds. At 60
        // fps a timeOut of 5 allows about 300 frames.
        while (request.isDone == false)
        {
            if (timer > timeOut)
            {
                timer = 0;
                httpError = true;
                break;
            }

            timer += Time.deltaTime;
            yield return null;
        }

        // On timeout the request is aborted, and the callback still runs with httpError true.
        if (httpError)
            request.Abort();
        else if (request.error != null)
            httpError = true;
        else if (request.responseCode == 200)
        {
            result.Res = request.downloadHandler.data;
            status = true;
        }
        else
            httpError = true;

        request.Dispose();

        callBack(result, status, httpError);
    }

    private WWWForm BuildForm(string[] postVars, string[] postValues)
    {
        WWWForm form = new WWWForm();
        // Each name pairs with the value at the same index, so postValues needs at least
        // postVars.Length entries.
        for (int i = 0; i < postVars.Length; i++)
        {
            form.AddField(postVars[i], postValues[i]);
        }
        // These fields follow the caller's fields, and id is added only for registered profiles.
        form.AddField("ver", Application.version);
        form.AddField("di", SystemInfo.deviceUniqueIdentifier);
        if (GameManager.Profile.Online.IsRegister)
            form.AddField("id", GameManager.Profile.Online.UserId);

        form.AddField("mark", "0");

        form.AddField("storeId", "1");
        return form;
    }
}


public class ResponseStatusClass
{
    public bool HttpError;
    public bool InternalError;

    public long ResponseCode;

    /// <summary>
    /// True only for a 2xx code with neither error flag set, so 204 gives true while 304 gives
    /// false.
    /// </summary>
    public bool Status { get { return OkStatus && !HttpError && !InternalError; } }
    public bool OkStatus { get { return ResponseCode > 199 && ResponseCode < 300; } }
}

[Serializable]
public class ResponseErrorClass
{
    public string message;
    public int error_code;
    public int error_message_code;
}


[Serializable]
public class UserInfoResponseModel
{
    public string _id;
    public string nickname;
    public string invitation_code;
    public int invitation_count;
    public string current_device;
    public string email_address;
    public int invite_coin_gifts;
    public string token;
    public bool is_new;
    public bool has_backup;
    public bool is_suspend;
    public string backup;
    public bool email_profile;
    public InviteByStepClass vas_invite_status;
    public SpecialOfferClass offers;
    public CheckStatusResponseModel vas_status;

    public bool Invited;

    /// <summary>
    /// Registration depends only on token: a null or empty token means not registered.
    /// </summary>
    public bool IsRegister { get { return !string.IsNullOrEmpty(token); } }
}
