// Stand-in for UnityEngine.UI.Text (Unity is not on this machine): keeps what it is given.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public virtual string text { get; set; }
    }
}
