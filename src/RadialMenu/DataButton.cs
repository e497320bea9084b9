/*
 * Menu entry pairing a display name with an action that RadialButton runs when clicked.
 */
using UnityEngine;

#region DataButton

namespace RadialMenu  {
    public class DataButton : IData {
        public System.Action action { get; private set; }
    
        public DataButton(string name, System.Action action) {
            this.name = name;
            this.action = action;
        }
    }
    
#endregion
}
