// Stand-in for Unity's post-processing stack (PostProcessingBehaviour, PostProcessingProfile;
// not on this machine): the behaviour keeps the profile it is given and draws nothing.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : Object { }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}
