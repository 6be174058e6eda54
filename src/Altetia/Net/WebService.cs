/*
 * Runs one HTTP GET or POST through Unity's WWW class inside a coroutine, with a timeout, a retry
 * count and optional cache busting, and reports through OnSuccess, OnFailure and OnProgress. Call
 * starts CallFlow, which waits for ActualCall to build the URL, send the request and poll it.
 * Errors then go to HandleFailure, and other results go through ValidateResponseData to success or
 * failure. HandleFailure restarts CallFlow until MaxAttempts attempts have run, then raises
 * OnFailure. Subclasses supply the POST body, the response check and the data for the forced
 * modes, which make no request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Altetia.Core;
using Altetia.Util;
using Altetia.Data.Constants;
using UnityEngine;

namespace Altetia.Net
{
    public class WebService : KAbstractDisposable
    {
        public event System.Action<WebService> OnSuccess;
        public event System.Action<WebService> OnFailure;
        public event System.Action<float> OnProgress;

        /// <summary>
        /// Seconds of real time allowed per attempt, compared against Time.realtimeSinceStartup.
        /// </summary>
        public const float DEFAULT_SERVICE_TIMEOUT = 6;
        public const int DEFAULT_MAX_ATTEMPTS = 3;

        public enum OverrideBehaviour
        {
            NORMAL,
            FORCE_SUCCESS,
            FORCE_FAILURE
        }

        public enum WebMethod
        {
            GET,
            POST
        }

        private const string ERROR_REASON_TIMEOUT = "Service has timed out.";

        protected WWW m_Request;

        public string Url
        {
            get;
            set;
        }

        public WebMethod Method
        {
            get;
            set;
        }

        public bool UseCacheBusting
        {
            get;
            set;
        }

        public float TimeoutThreshold
        {
            get;
            set;
        }
        public int MaxAttempts
        {
            get;
            set;
        }
        public bool HasErrored
        {
            get;
            set;
        }
        public string ErrorReason
        {
            get;
            set;
        }
        public OverrideBehaviour ResponseOverrideBehaviour
        {
            get;
            set;
        }

        private float m_StartTime;
        private float m_ElapsedTime;
        private float m_Progress;
        private int m_Attempts;

        private Dictionary<string, string> m_Params;
        private Dictionary<string, string> m_Headers;

        /// <summary>
        /// Static, so the number grows across all WebService instances, which gives each busted URL
        /// a distinct cb value.
        /// </summary>
        private static uint CACHE_BUSTER = 0;

        public WebService()
        {
            MaxAttempts = DEFAULT_MAX_ATTEMPTS;
            TimeoutThreshold = DEFAULT_SERVICE_TIMEOUT;
            ResponseOverrideBehaviour = OverrideBehaviour.NORMAL;
        }

        public void Call()
        {
            // Resets the attempt count, so calling Call again after a failure allows MaxAttempts
            // fresh attempts.
            m_Attempts = 1;
            CoroutineUtil.StartCoroutineFunction(CallFlow());
        }

        public void AddParam(string key, string value)
        {
            if (m_Params == null)
            {
                m_Params = new Dictionary<string, string>();
            }

            m_Params.Add(key, value);
        }

        public void AddHeaderParam(string key, string value)
        {
            if (m_Headers == null)
            {
                m_Headers = new Dictionary<string, string>();
            }

            m_Headers.Add(key, value);
        }

        private IEnumerator CallFlow()
        {            
            // Waits for ActualCall to finish before checking HasErrored, which ActualCall sets.
            yield return CoroutineUtil.StartCoroutineFunction(ActualCall());

            // Forced modes make no request and leave HasErrored false, so their outcome is decided
            // by ValidateResponseData, which a subclass can base on the data its Prep hooks set.
            if(HasErrored)
            {
                DelayCall(HandleFailure);
            }
            else if(ValidateResponseData())
            {
                DelayCall(HandleSuccess);
            }
            else
            {
                DelayCall(HandleFailure);
            }
        }

        private void DelayCall(Action _handler)
        {
            // Forced results are delivered one frame later through UpdateUtil. Normal results run
            // their handler at once, inside the coroutine.
            if(ResponseOverrideBehaviour == OverrideBehaviour.FORCE_SUCCESS || ResponseOverrideBehaviour == OverrideBehaviour.FORCE_FAILURE)
            {
                UpdateUtil.CallLaterFrames(1, _handler);
            }
            else
            {
                _handler();
            }
        }

        private IEnumerator ActualCall()
        {                
            m_StartTime = Time.realtimeSinceStartup;
            m_ElapsedTime = 0;
            m_Progress = 0;
            HasErrored = false;

            string internalUrl = Url;

            if (UseCacheBusting)
            {
                // Appended before the parameters. For example, "/s" becomes "/s?cb=0", the next
                // busted call gives "/s?cb=1", and a URL that already has a '?' gets "&cb="
                // instead.
                internalUrl += (internalUrl.IndexOf("?") == -1) ? "?cb=" + CACHE_BUSTER : "&cb=" + CACHE_BUSTER;
                CACHE_BUSTER++;
            }

            if(ResponseOverrideBehaviour == OverrideBehaviour.NORMAL)
            {
                if(Method == WebMethod.GET)
                {
                    // Adds a separator, then each pair with a trailing '&', and the Substring
                    // below drops the last character. For example, "/s" with a=1 goes "/s?", then
                    // "/s?a=1&", then "/s?a=1". With no parameters, the lone separator is what
                    // gets dropped.
                    internalUrl += (internalUrl.IndexOf("?") == -1) ? "?" : "&";
                    if(m_Params!=null)
                    {
                        foreach (KeyValuePair<string, string> entry in m_Params)
                        {                        
                            // Keys and values are URL encoded, so a space, '&', '=' or '#' stays in its value.
                            internalUrl = internalUrl + Uri.EscapeDataString(entry.Key) + "=" + Uri.EscapeDataString(entry.Value) + "&";
                        }
                    }
                    internalUrl = internalUrl.Substring(0, internalUrl.Length - 1);
                    
                    Log.VTrace("Actually Calling " + internalUrl + " with GET", KLoggingGroups.GROUP_WEB_SERVICES);
                    
                    // No post data makes this a GET that carries the headers.
                    m_Request = new WWW(internalUrl, null, m_Headers);
                }
                else if (Method == WebMethod.POST)
                {
                    Log.VTrace("Actually Calling " + internalUrl + " with POST", KLoggingGroups.GROUP_WEB_SERVICES);
                    // The body comes only from GetParamsBytes, which returns null in this class,
                    // so parameters added with AddParam are not sent with a POST here.
                    m_Request = new WWW(internalUrl, GetParamsBytes(), m_Headers);
                }

                while (!m_Request.isDone)
                {
                    // Progress is polled once per frame, and OnProgress is raised with the same
                    // value.
                    m_Progress = m_Request.progress;

                    if (OnProgress != null)
                    {
                        OnProgress(m_Progress);
                    }

                    m_ElapsedTime = Time.realtimeSinceStartup - m_StartTime;
                    // Elapsed time is measured in real time, so it ignores Time.timeScale. On
                    // timeout the coroutine stops without waiting for the request to finish.
                    if (m_ElapsedTime >= TimeoutThreshold)
                    {
                        Log.VTrace("Timeout!", KLoggingGroups.GROUP_WEB_SERVICES);
                        HasErrored = true;
                        // The reason records the attempt; for example, the second of three reads
                        // "Attempt 2/3".
                        ErrorReason = ERROR_REASON_TIMEOUT + " Attempt " + m_Attempts + "/" + MaxAttempts;
                        yield break;
                    }
                    yield return null;
                }

                // A finished request with a non-null error is treated like a timeout and goes to
                // failure handling.
                if (m_Request.error != null)
                {
                    Log.VTrace("Error! " + m_Request.error, KLoggingGroups.GROUP_WEB_SERVICES);
                    HasErrored = true;
                    ErrorReason = m_Request.error + " Attempt " + m_Attempts + "/" + MaxAttempts;
                    yield break;
                }
            }
            else if(ResponseOverrideBehaviour == OverrideBehaviour.FORCE_SUCCESS)
            {
                Log.WTrace("Service " + this + " is being forced to success. Is this intended?", KLoggingGroups.GROUP_DEFAULT);
                // No request is sent; the subclass hook fills in the response data to be
                // validated.
                PrepOverriddenSuccessResponseData();
            }
            else if(ResponseOverrideBehaviour == OverrideBehaviour.FORCE_FAILURE)
            {
                Log.WTrace("Service " + this + " is being forced to failure. Is this intended?", KLoggingGroups.GROUP_DEFAULT);
                PrepOverriddenFailureResponseData();
            }
        }

        /// <summary>
        /// Hook for subclasses to supply the POST body.
        /// </summary>
        protected virtual byte[] GetParamsBytes()
        {
            return null;
        }

        /// <summary>
        /// Hook for subclasses to reject a response that arrived without error; the base accepts
        /// everything.
        /// </summary>
        protected virtual bool ValidateResponseData()
        {
            return true;
        }

        protected virtual void PrepOverriddenSuccessResponseData()
        {
        }

        protected virtual void PrepOverriddenFailureResponseData()
        {
        }
        private void HandleSuccess()
        {
            if(OnSuccess != null)
            {
                OnSuccess(this);
            }
        }

        private void HandleFailure()
        {
            // With MaxAttempts 3, failures on attempts 1 and 2 each restart CallFlow, and a
            // failure on attempt 3 raises OnFailure. Each restart resets the timer and the URL
            // inside ActualCall.
            if (m_Attempts < MaxAttempts)
            {
                m_Attempts++;
                Log.VTrace("Errored but we still have retry attempts left. Attempt " + m_Attempts + "/" + MaxAttempts, KLoggingGroups.GROUP_WEB_SERVICES);
                // The retry runs as a new coroutine, so in a forced failure mode the Prep hook
                // runs again on each attempt.
                CoroutineUtil.StartCoroutineFunction(CallFlow());
            }
            else
            {
                if(OnFailure != null)
                {
                    OnFailure(this);
                }
            }
        }

        protected override void DisposeManaged()
        {
            if (m_Params != null)
            {
                m_Params.Clear();
                m_Params = null;
            }

            if (m_Headers != null)
            {
                m_Headers.Clear();
                m_Headers = null;
            }

            // Clearing the events drops all subscribers, so a request still running reports to no
            // one.
            OnSuccess = null;
            OnFailure = null;
            OnProgress = null;

            base.DisposeManaged();
        }

        protected override void DisposeUnmanaged()
        {
            if (m_Request != null)
            {
                // Releases the last WWW request; each attempt creates a new one and overwrites
                // this field.
                m_Request.Dispose();
                m_Request = null;
            }

            base.DisposeUnmanaged();
        }
    }
} // namespace Altetia
