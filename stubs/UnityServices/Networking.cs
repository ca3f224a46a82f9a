// Stand-in for UnityEngine.Networking: the game only imports the namespace.
namespace UnityEngine.Networking
{
    internal class UnityWebRequest
    {
    }
}
