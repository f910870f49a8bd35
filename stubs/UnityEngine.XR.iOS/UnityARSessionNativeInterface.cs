// Stand-in for UnityEngine.XR.iOS (ARKit is not on this machine): the session type, which the
// scripts only hold in a field.
namespace UnityEngine.XR.iOS
{
    public class UnityARSessionNativeInterface
    {
    }
}
