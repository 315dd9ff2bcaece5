// Stand-in for the Facebook SDK (Facebook.Unity.FB): it starts at once, and app events and shared links are printed, not sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result);

    public interface IShareResult
    {
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        static FB()
        {
            UnityEngine.Host.onReset += () => IsInitialized = false;
        }

        /// <summary>
        /// Finishes inside the call, invoking onInitComplete before returning, and never uses
        /// onHideUnity; the SDK initializes asynchronously.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            Console.WriteLine("Facebook: initialized");
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Console.WriteLine("Facebook: app activated");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            string text = "Facebook: app event " + logEvent;
            if (parameters != null)
            {
                text += " {" + string.Join(", ", parameters.Select(p => string.Format(CultureInfo.InvariantCulture, "{0}={1}", p.Key, p.Value))) + "}";
            }
            Console.WriteLine(text);
        }

        /// <summary>
        /// The callback is never invoked here, unlike in the SDK.
        /// </summary>
        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Console.WriteLine("Facebook: share link " + contentURL + " titled \"" + contentTitle + "\" with text \"" + contentDescription + "\"");
        }
    }
}
