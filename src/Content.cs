/*
 * Launching content dispatches on m_contentType: UI content sets the popup text and, if an avatar
 * name is given, updates the popup avatar, while Anim content starts the named animation and
 * passes this object to the animation manager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Content{

    public ContentType m_contentType;
    public PopupUITextContent m_uiContent;
    /// <summary>
    /// Inside Content this name resolves to the nested Content.AnimationContent declared below, not
    /// to the top-level AnimationContent subclass.
    /// </summary>
    public AnimationContent m_animContent;

    [Serializable]
    public class PopupUITextContent {
        public string AvatarUiName;
        public List<string> XmlTextIds;
        public bool AffichActivities;
    }

    [Serializable]
    public class AnimationContent {
        public string AnimStarter;
    }

    public virtual void LunchContent() {

        switch (m_contentType) {
            case ContentType.UI:
                GUIManager.Instance.SetPopUpText(m_uiContent.XmlTextIds, m_uiContent.AffichActivities);

                // The avatar is only refreshed for a non-empty name, so UI entries without an
                // avatar leave the current one in place.
                if (m_uiContent.AvatarUiName != string.Empty) {
                    GUIManager.Instance.GetGUI<PopUpScript>().ActuAvatarUI(m_uiContent.AvatarUiName);
                }
                break;
            case ContentType.Anim:
                ContentAnimationManager.Instance.LunchAnimation(m_animContent.AnimStarter, this);
                break;
            // Any other value launches nothing.
            default:
                break;
        }
    }

    public enum ContentType {
        UI = 0,
        Anim,
    }
}
