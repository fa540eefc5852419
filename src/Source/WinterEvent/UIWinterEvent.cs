/*
 * Hides a winter event element once the event has been bought, by shrinking it to zero scale and
 * moving it under another parent rather than disabling it. On Init it acts at once if the purchase
 * is already recorded; otherwise it waits for the purchase event.
 */
using Synovik.Meta.Data;
using UIC;
using UnityEngine;

namespace UILogic
{
    public class UIWinterEvent : ScreenLogicExtension
    {
        [SerializeField] private GameObject _winterEvent;
        [SerializeField] private Transform _randomParent;
        
        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            if (ManagerSingleton<UIDataManager>.Instance.WinterEventBought)
            {
                DisableEvent();
            }
            else
            {
                ManagerSingleton<UIDataManager>.Instance.WinterEventHasBought += DisableEvent;
            }
        }

        private void DisableEvent()
        {
            // The flag is read again, so the handler does nothing unless the purchase is recorded.
            if (ManagerSingleton<UIDataManager>.Instance.WinterEventBought)
            {
                if (_winterEvent != null)
                {
                    _winterEvent.transform.SetAsLastSibling();
                    _winterEvent.transform.localScale = new Vector3(0,0,0);
                    if (_randomParent!=null)
                    {
                        _winterEvent.transform.SetParent(_randomParent);
                    }
                    else
                    {
                        // Without a chosen parent, the element moves up to its parent's
                        // grandparent, three levels above.
                        _winterEvent.transform.SetParent(_winterEvent.transform.parent.parent.parent);
                    }
                }
                else
                {
                    // With no event object assigned, this component's own transform is hidden the
                    // same way.
                    transform.SetAsLastSibling();
                    transform.localScale = new Vector3(0,0,0);
                    if (_randomParent!= null)
                    {
                        transform.SetParent(_randomParent);
                    }
                    else
                    {
                        transform.SetParent(transform.parent.parent.parent);
                    }
                }
               
            }
        }
    }
}
