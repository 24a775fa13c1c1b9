/*
 * Container view that collects the UIViews on its direct children once in Awake. Show shows itself
 * and every child not marked KeepHidden. Hide asks each active child to hide and returns the
 * longest child delay. Hide leaves the container active, so the caller waits that long before
 * deactivating, as ViewScreen does with its screen object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QuaviTro
{
    public class ViewCase : UIView
    {
        private List<UIView> ChildViews;

        
        protected virtual void Awake()
        {
            var t = transform;
            ChildViews = new List<UIView>();
            
            for (int i = 0; i < t.childCount; i++)
            {
                // Only direct children are collected, and only the first UIView on each.
                var child = t.GetChild(i).GetComponent<UIView>();
                if (child != null)
                {
                    ChildViews.Add(child);
                }
            }
        }
        
        
        public override void Show()
        {
            base.Show();
            
            for (int i = 0; i < ChildViews.Count; i++)
            {
                if (!ChildViews[i].KeepHidden)
                {
                    ChildViews[i].Show();
                }
            }
        }
        
        
        public override float Hide()
        {
            float totalDelay = 0f;
            
            for (int i = 0; i < ChildViews.Count; i++)
            {
                // Inactive children, such as KeepHidden ones, are skipped.
                if (ChildViews[i].gameObject.activeInHierarchy)
                {
                    // Children tween in parallel, so delays of 0.3 and 0.2 give 0.3.
                    totalDelay = Mathf.Max(
                        totalDelay,
                        ChildViews[i].Hide()
                    );            
                }
            }
            
            return totalDelay;
        }
    }
}
