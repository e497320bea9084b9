/*
 * Radial menu element that shows a DataButton's name and runs its action on click. Init must
 * receive a DataButton first, or m_dataButton stays null and the later calls throw.
 */
using UnityEngine;
using UnityEngine.UI;

#region RadialButton

namespace RadialMenu {
    public class RadialButton : RadialObject {
        private DataButton m_dataButton;
    
        public override void Init(IData data) {
            m_dataButton = data as DataButton;
            elementName = m_dataButton.name;
            uiText.text = m_dataButton.name;
        }
    
        public void OnClick() {
            m_dataButton.action();
        }
    }
#endregion
}
