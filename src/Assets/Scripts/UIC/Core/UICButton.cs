/*
 * Button that ignores pointer clicks and submit events while Intercepted is set. Action still
 * fires onClick directly, so code can run the button's listeners even while user input is blocked.
 */
using UnityEngine.EventSystems;

namespace UIC
{
    public class UICButton: UnityEngine.UI.Button
    {
        [UnityEngine.SerializeField] private bool _intercepted;
        
        public bool Intercepted
        {
            get { return _intercepted; }
            set { _intercepted = value; }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (!Intercepted)
                base.OnPointerClick(eventData);
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            if (!Intercepted)
                base.OnSubmit(eventData);
        }

        public void Action()
        {
            onClick.Invoke();
        }
    }
}
