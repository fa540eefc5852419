/*
 * Collects the Ids of the screens this group element goes with. UICore initialises its screens
 * before its group elements, so those Ids are already set when this Init reads them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UIC
{
    public class ScreenGroupElement : UIScreen
    {
        [SerializeField]
        private UIScreen[] _dependentElements;
        
        public HashSet<int> DependentElements = new HashSet<int>();

        public override void Init(UICore core)
        {
            base.Init(core);
            foreach (var dep in _dependentElements)
            {
                if(dep != null)
                    DependentElements.Add(dep.Id);
            }
        }
    }
}
