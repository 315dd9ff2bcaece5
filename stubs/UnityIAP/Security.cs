// Stand-in for Unity IAP's receipt validation namespace (UnityEngine.Purchasing.Security): the game names it in a using but uses nothing from it.
namespace UnityEngine.Purchasing.Security
{
    // A namespace only exists for another assembly if it holds a type, so this empty one keeps `using UnityEngine.Purchasing.Security;` compiling.
    internal static class Placeholder
    {
    }
}
