/*
 * Wraps a named UnityWebRequest. Create fills in the name and request, the caller sets the
 * callbacks, and ExecuteRequest runs the send loop as a coroutine on Managers.Instance, so a
 * Managers object must exist. Until the request is done, OnProgress gets downloadProgress once per
 * frame. On an error the request is logged and only OnRequestError runs; otherwise OnProgress gets
 * 1 and OnRequestSuccess runs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Sends a web request, reports its progress every frame and calls back on success; a failure is
/// logged and reported to OnRequestError.
/// </summary>
public class IWebService
{
    public class WebServiceResponse
    {
        public UnityWebRequest httpRequest;
    }

    public string name { get; private set; }
    public UnityWebRequest request { get; private set; }

    public Action<WebServiceResponse> OnRequestSuccess;
    public Action<WebServiceResponse> OnRequestError;
    public Action<float> OnProgress;

    public static T Create<T>(string name, UnityWebRequest request) where T : IWebService, new()
    {
        // The constraint new() is why a derived service needs a parameterless constructor. Create
        // is the only way to set name and request from outside, since their setters are private.
        T webService = new T();
        webService.name = name;
        webService.request = request;
        return webService;
    }

    public void ExecuteRequest()
    {
        Managers.Instance.StartCoroutine(Execute());
    }

    private IEnumerator Execute()
    {
        // The send is not awaited; isDone is polled once per frame instead.
        request.SendWebRequest();
        while (!request.isDone)
        {
            if (OnProgress != null)
            {
                OnProgress(request.downloadProgress);
            }
            yield return null;
        }

        if (request.error != null)
        {
            Debug.LogError("IWebService => " + name + " : " + request.error + " (" + request.url + ")");
            if (OnRequestError != null)
            {
                OnRequestError(new WebServiceResponse { httpRequest = request });
            }
            yield break;
        }

        if (OnProgress != null)
        {
            OnProgress(1f);
        }
        if (OnRequestSuccess != null)
        {
            OnRequestSuccess(new WebServiceResponse { httpRequest = request });
        }
    }
}
