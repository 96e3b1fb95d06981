// Stand-in for Unity's UI components (Image, Text, Button, Toggle), AudioSource and the event
// data of UnityEngine.EventSystems: the state they show, with nothing drawn or played.
namespace UnityEngine
{
    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            this.isPlaying = true;
        }

        public void Stop()
        {
            this.isPlaying = false;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Component
    {
        public string text { get; set; }
    }

    public class Button : Component
    {
        public bool interactable { get; set; } = true;
    }

    public class Toggle : Component
    {
        public bool isOn { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }
}
