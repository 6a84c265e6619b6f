// Stand-in for Unity's UI and event system: selection is kept, nothing is drawn.
namespace UnityEngine.UI {
    public class Button : MonoBehaviour {
    }

    public class Text : MonoBehaviour {
        public string text;
    }
}

namespace UnityEngine.EventSystems {
    public class EventSystem : MonoBehaviour {
        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// Sends no select events, unlike Unity.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) {
            currentSelectedGameObject = selected;
        }
    }

    public interface ICancelHandler {
        void OnCancel(BaseEventData eventData);
    }

    public class BaseEventData {
    }
}
