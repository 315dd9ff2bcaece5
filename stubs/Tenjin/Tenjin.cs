// Stand-in for the Tenjin attribution SDK (Tenjin, BaseTenjin): nothing is sent; each call prints what it does.
using System;

public static class Tenjin
{
    public static BaseTenjin getInstance(string apiKey)
    {
        return new BaseTenjin(apiKey);
    }
}

public class BaseTenjin
{
    private readonly string apiKey;

    internal BaseTenjin(string apiKey)
    {
        this.apiKey = apiKey;
    }

    public void Connect()
    {
        Console.WriteLine("Tenjin: connected with key " + apiKey);
    }

    public void SendEvent(string eventName, string eventValue)
    {
        Console.WriteLine("Tenjin: event " + eventName + "=" + eventValue);
    }
}
