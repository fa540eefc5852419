/*
 * Adjusts a screen's layout for one aspect ratio at initialisation. Each serialized entry compares
 * the core's width-to-height ratio with its target. On a match, it rescales the extension's
 * transform and can also override the extension's rect and a layout group's padding. The check
 * runs only once, in Init, so a later change in the core's size is not picked up. Entries act
 * independently on the same transform, so several matching entries multiply their scale factors
 * together.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UIC
{
    public class IpadFitter : ScreenLogicExtension
    {
        [SerializeField] 
        private ContentFitEntry[] _entrys;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            // An unset or empty array leaves the layout untouched; null entries are skipped by the
            // conditional call below.
            if (_entrys == null || _entrys.Length == 0) return;
            foreach (var entry in _entrys)
            {
                entry?.Init(this);
            }
        }
        
        [Serializable]
        private class ContentFitEntry
        {
            [SerializeField] 
            private float _xMultiplier = 1f;
            
            [SerializeField] 
            private float _yMultiplier = 1f;
            
            [SerializeField] 
            private float _accuracy = 0.1f;
            
            [SerializeField] 
            private float _ratio = 0.75f;

            [Header("Rect")] 
            [SerializeField] 
            private bool _customRect;

            [SerializeField] 
            private float _rectX;

            [SerializeField] 
            private float _rectY;

            [SerializeField] 
            private float _rectWidth;

            [SerializeField] 
            private float _rectHeight;

            [Header("Layout group main")] 
            [SerializeField] 
            private bool _layoutGroupChanged;
            
            [SerializeField] 
            private LayoutGroup _layoutGroup;

            [SerializeField]
            private int _layoutTop;

            [SerializeField]
            private int _layoutLeft;

            [SerializeField]
            private int _layoutRight;

            [SerializeField]
            private int _layoutBottom;

            public void Init(ScreenLogicExtension extension)
            {
                try
                {
                    // A match needs the ratio within _accuracy of _ratio. With the defaults, a 768
                    // by 1024 rect gives 0.75, a difference of 0, and passes. A 1080 by 1920 rect
                    // gives 0.5625, a difference of 0.1875, and is left alone.
                    if (Math.Abs(extension.Core.GetComponent<RectTransform>().rect.width / extension.Core.GetComponent<RectTransform>().rect.height - _ratio) < _accuracy)
                    {
                        // Scale is multiplied rather than set, so multipliers of 1 keep the
                        // current size.
                        extension.transform.localScale = new Vector2(extension.transform.localScale.x * _xMultiplier, extension.transform.localScale.y * _yMultiplier);
                        if (_customRect)
                        {
                            extension.GetComponent<RectTransform>().localPosition = new Vector2(_rectX, _rectY);
                            extension.GetComponent<RectTransform>().sizeDelta = new Vector2(_rectWidth, _rectHeight);
                        }

                        if (_layoutGroupChanged && _layoutGroup != null)
                        {
                            _layoutGroup.padding.bottom = _layoutBottom;
                            _layoutGroup.padding.top = _layoutTop;
                            _layoutGroup.padding.left = _layoutLeft;
                            _layoutGroup.padding.right = _layoutRight;
                        }
                    }

                }
                catch (Exception e)
                {
                    // Any exception, such as the core having no RectTransform, is logged with its
                    // stack trace; it does not stop the remaining entries in the caller's loop.
                    extension.DebugMsg("<color=red>" + e.StackTrace + "</color>", extension.gameObject);
                }
            }
        }
    }
}
