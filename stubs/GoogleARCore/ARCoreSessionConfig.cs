// Stand-in for GoogleARCore's session config and lifecycle (ARCore is not on this machine): a
// blank config, handed to the AR session as it is, and the lifecycle singleton.
namespace GoogleARCore
{
    public class ARCoreSessionConfig
    {
    }
}

namespace GoogleARCoreInternal
{
    public class LifecycleManager
    {
        static LifecycleManager _instance;

        public static LifecycleManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LifecycleManager();
                }
                return _instance;
            }
        }
    }
}
