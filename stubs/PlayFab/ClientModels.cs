// Stand-in for the PlayFab client SDK's requests and results (PlayFab.ClientModels), with only the fields the game uses.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class LoginWithCustomIDRequest
    {
        public bool CreateAccount;
        public string CustomId;
    }

    public class LoginResult
    {
    }

    public class GetTitleDataRequest
    {
    }

    public class GetTitleDataResult
    {
        public Dictionary<string, string> Data;
    }

    public class WriteClientPlayerEventRequest
    {
        public Dictionary<string, object> Body;
        public string EventName;
    }

    public class WriteEventResponse
    {
    }
}
