// Stand-in for the DigitalRuby LightningBolt asset (DigitalRuby.LightningBolt): UIManager names the namespace in a using and uses nothing from it.
namespace DigitalRuby.LightningBolt
{
    // A namespace only exists for another assembly if it holds a type, so this empty one keeps the using compiling.
    internal static class Placeholder
    {
    }
}
