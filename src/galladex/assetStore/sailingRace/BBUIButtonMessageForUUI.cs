using UnityEngine;
using UnityEngine.EventSystems;

namespace GallaDexHeliproject
{
    /// <summary>
    /// Sends the pressed button's GameObject to the target's method, on click, press or release as
    /// the scene sets it. Nothing is sent while the component is disabled.
    /// </summary>
    public class BBUIButtonMessageForUUI : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public enum Trigger
        {
            OnClick,
            OnPress,
            OnRelease
        }

        public GameObject target;
        public string functionName;
        public Trigger trigger = Trigger.OnClick;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (trigger == Trigger.OnClick) Send();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (trigger == Trigger.OnPress) Send();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (trigger == Trigger.OnRelease) Send();
        }

        void Send()
        {
            if (!enabled) return;
            // Without a target (buttons made from a prefab at run time) the message goes up to the
            // scripts of the button's parents.
            if (target != null)
                target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
            else
                gameObject.SendMessageUpwards(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
