// Stand-in for the PlayFab client SDK (PlayFab.PlayFabClientAPI, PlayFabSettings, PlayFabError): login always succeeds, title data comes from the JSON file named by PLAYFAB_TITLE_DATA, events are printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;

        static PlayFabSettings()
        {
            UnityEngine.Host.onReset += () => TitleId = null;
        }
    }

    public class PlayFabError
    {
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            return ErrorMessage;
        }
    }

    public static class PlayFabClientAPI
    {
        private static bool loggedIn;

        static PlayFabClientAPI()
        {
            UnityEngine.Host.onReset += () => loggedIn = false;
        }

        /// <summary>
        /// Succeeds at once for any title and id and never calls errorCallback; the SDK answers
        /// asynchronously and can fail.
        /// </summary>
        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Console.WriteLine("PlayFab: logged in to title " + PlayFabSettings.TitleId + " as custom id " + request.CustomId);
            loggedIn = true;
            resultCallback?.Invoke(new LoginResult());
        }

        public static bool IsClientLoggedIn()
        {
            return loggedIn;
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // Every key in the file is returned, ignoring any keys the request names, which
            // PlayFab would use to filter the answer.
            string path = Environment.GetEnvironmentVariable("PLAYFAB_TITLE_DATA");
            Dictionary<string, string> data = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(path))
            {
                try
                {
                    data = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? data;
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException)
                {
                    Console.WriteLine("PlayFab: title data could not be read from " + path + ": " + e.Message);
                    errorCallback?.Invoke(new PlayFabError { ErrorMessage = e.Message });
                    return;
                }
            }
            Console.WriteLine("PlayFab: title data answered with " + data.Count + " keys");
            resultCallback?.Invoke(new GetTitleDataResult { Data = data });
        }

        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback, object customData, Dictionary<string, string> extraHeaders)
        {
            Console.WriteLine("PlayFab: event " + request.EventName + " {" + string.Join(", ", request.Body.Select(p => string.Format(CultureInfo.InvariantCulture, "{0}={1}", p.Key, p.Value))) + "}");
            resultCallback?.Invoke(new WriteEventResponse());
        }
    }
}
