// Stand-in for Twitter Kit (TwitterKit.Unity): the game only names these types; nothing here talks to Twitter.
namespace TwitterKit.Unity
{
    public class TwitterSession
    {
    }

    public class ApiError
    {
    }
}
