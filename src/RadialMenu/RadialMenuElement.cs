/*
 * One node of a radial menu that can open into a ring of child menus and buttons. Open builds the
 * children from its DataMenu under a RadialLayout and enters Activating. Update then grows the
 * layout radius toward the manager's radius while fading the children in, and marks the node
 * Active once it is close. Close reverses this: the radius shrinks to zero, the children fade out,
 * and the close callback runs (Reset when closing by click, which destroys them). OnClick also
 * collapses sibling submenus through the parent, and every frame the arc is narrowed to keep the
 * ring on screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace RadialMenu
{
    [RequireComponent(typeof(Image), typeof(Button))]
    public class RadialMenuElement : RadialObject
    {
        /// <summary>
        /// Update animates only in Activating and Deactivating, and OnClick neither opens nor
        /// closes during either.
        /// </summary>
        public enum State {Deactivated, Activating, Active, Deactivating}


        private RadialMenuElement m_parentRadialMenu;
        private RadialLayout m_RadLayout;
        private DataMenu m_dataMenu;
        /// <summary>
        /// The radius the layout lerps toward: the manager's radius while opening, 0 while closing.
        /// </summary>
        private float m_targetRadius;
        private Action m_closeCallback;

        /// <summary>
        /// Contient tout les radial object présent dans le menu
        /// </summary>
        public List<RadialObject> childObjects { get; private set; }
        public State state { get; private set; }

        void Update()
        {
            // Runs in every state, so the arc follows the element's screen position even while
            // idle.
            AdjustAngleBasedOnScreenPos();
            if (state == State.Activating)
            {
                // Lerping by deltaTime times a smoothing factor approaches the target
                // exponentially and never lands on it, hence the 20-unit tolerance below.
                m_RadLayout.UpdateFDistance(Mathf.Lerp(m_RadLayout.fDistance, m_targetRadius, Time.deltaTime * radialMenuManager.smoothingRadiusLerp));
                float factor1 = m_RadLayout.fDistance / radialMenuManager.radius;
                // Alpha follows (distance / radius)^5, so children stay nearly invisible until the
                // ring is almost open. With radius 100, a distance of 50 gives 0.03 and 90 gives
                // 0.59.
                ChildFade(Mathf.Pow(factor1, 5));

                if (Mathf.Abs(m_RadLayout.fDistance - m_targetRadius) < 20f)
                {
                    // The animation stops up to 20 units short, where alpha can still be 0.8^5 ≈
                    // 0.33 for a radius of 100, so it is forced to 1.
                    ChildFade(1f);
                    state = State.Active;
                }
            }
            else if (state == State.Deactivating)
            {
                // These two lines reduce to distance / radius, the same curve as opening,
                // evaluated before this frame's shrink step.
                float factor2 = (radialMenuManager.radius - m_RadLayout.fDistance) / radialMenuManager.radius; //0 to 1
                factor2 = 1f - factor2;
                ChildFade(Mathf.Pow(factor2, 5));
                m_RadLayout.UpdateFDistance(Mathf.Lerp(m_RadLayout.fDistance, m_targetRadius, Time.deltaTime * radialMenuManager.smoothingRadiusLerp));
                // With a target of 0, this completes once the distance is under 20.
                // m_closeCallback is set by Close, the only place that enters Deactivating.
                if (Mathf.Abs(m_RadLayout.fDistance - m_targetRadius) < 20f)
                {
                    state = State.Deactivated;
                    m_closeCallback.Invoke();
                }
            }
        }

        public override void Init(IData data)
        {
            state = State.Deactivated;
            // data is expected to be a DataMenu. Its name becomes elementName, and the label is
            // overwritten only when the name is non-empty.
            m_dataMenu = data as DataMenu;
            elementName = m_dataMenu.name;
            if (m_dataMenu.name != string.Empty)
            {
                uiText.text = elementName;
            }
            // The search includes inactive children, so a layout already in the prefab is reused.
            // Otherwise one is created at the element's centre with the manager's angles, which
            // AdjustAngleBasedOnScreenPos overrides every frame.
            m_RadLayout = GetComponentInChildren<RadialLayout>(true);
            if (m_RadLayout == null)
            {
                m_RadLayout = new GameObject("Radial Layout").AddComponent<RadialLayout>();
                m_RadLayout.transform.SetParent(transform);
                m_RadLayout.transform.localPosition = Vector3.zero;
                m_RadLayout.maxAngle = radialMenuManager.maxAngle;
                m_RadLayout.startAngle = radialMenuManager.startAngle;
            }
        }

        public void Init(IData data, RadialMenuElement parentMenu)
        {
            // The parent is stored before Init so ResetParentMenu can reach siblings. Menus
            // initialised with Init(data) alone have no parent and skip that step.
            m_parentRadialMenu = parentMenu;
            Init(data);
        }

        /// <summary>
        /// Fais varier le alpha de tout les radial object enfant
        /// </summary>
        void ChildFade(float value)
        {
            // childObjects stays null until the first Open.
            if (childObjects == null)
            {
                return;
            }
            foreach (var child in childObjects)
            {
                child.Fade(value);
            }
        }

        public void Open()
        {
            childObjects = new List<RadialObject>();
            foreach (var data in m_dataMenu.elements)
            {
                // Exact type comparison, so subclasses of DataMenu or DataButton produce no child.
                if (data.GetType() == typeof(DataMenu))
                {
                    DataMenu myDataMenu = data as DataMenu;
                    RadialMenuElement radialMenuElement = Instantiate(radialMenuManager.menuPrefab);
                    radialMenuElement.transform.localScale = Vector3.one;
                    // The manager is assigned before Init because a child menu's Init reads
                    // radialMenuManager when it has to create its own layout.
                    radialMenuElement.radialMenuManager = radialMenuManager;
                    radialMenuElement.transform.SetParent(m_RadLayout.transform);
                    childObjects.Add(radialMenuElement);
                    radialMenuElement.Init(myDataMenu, this);
                }
                else if (data.GetType() == typeof(DataButton))
                {
                    DataButton myDataButton = data as DataButton;
                    RadialButton radialElement = Instantiate(radialMenuManager.buttonPrefab);
                    radialElement.transform.localScale = Vector3.one;
                    radialElement.radialMenuManager = radialMenuManager;
                    radialElement.transform.SetParent(m_RadLayout.transform);
                    childObjects.Add(radialElement);
                    radialElement.Init(myDataButton);
                }
            }
            // Children start fully transparent and appear as Update grows the radius.
            ChildFade(0);
            state = State.Activating;
            m_targetRadius = radialMenuManager.radius;
        }

        public void Close(Action closeCallback)
        {
            // Nested submenus collapse instantly, without animation, before this ring starts to
            // shrink.
            ResetChildMenu();
            m_closeCallback = closeCallback;
            state = State.Deactivating;
            m_targetRadius = 0f;
        }

        public void OnClick()
        {
            // Collapses sibling submenus first, so only one of them stays open at this level.
            ResetParentMenu();

            if (state == State.Active)
            {
                ResetChildMenu();
                Close(Reset);
            }
            else if (state == State.Deactivated)
            {
                Open();
            }

        }

        public void Reset()
        {
            state = State.Deactivated;
            // Collapses immediately with no animation: radius 0, nested menus reset recursively,
            // then every child GameObject is destroyed and the list emptied for the next Open.
            m_RadLayout.UpdateFDistance(0);
            m_targetRadius = 0f;
            if (childObjects == null)
            {
                return;
            }
            ResetChildMenu();
            for (int i = 0; i < childObjects.Count; i++)
            {
                DestroyImmediate(childObjects[i].gameObject);
            }
            childObjects.Clear();
        }

        /// <summary>
        /// Modifie l'angle en fonction de la position sur l'écran (la moitié de la roue est écraser par l'écran)
        /// </summary>
        void AdjustAngleBasedOnScreenPos()
        {
            bool hitLeftBorder = false;
            bool hitRightBorder = false;
            bool hitTopBorder = false;
            bool hitBottomBorder = false;
            // transform.position is compared with Screen.width and Screen.height, so it is treated
            // as pixel coordinates. A border counts as hit when the ring plus half a child's size
            // would cross it.
            if ((transform.position - Vector3.right * radialMenuManager.radius).x - radialMenuManager.childSize / 2f < 0f)
            {
                hitLeftBorder = true;
            }
            if ((transform.position + Vector3.right * radialMenuManager.radius).x + radialMenuManager.childSize / 2f > Screen.width)
            {
                hitRightBorder = true;
            }
            if ((transform.position + Vector3.up * radialMenuManager.radius).y + radialMenuManager.childSize / 2f > Screen.height)
            {
                hitTopBorder = true;
            }
            if ((transform.position - Vector3.up * radialMenuManager.radius).y - radialMenuManager.childSize / 2f < 0f)
            {
                hitBottomBorder = true;
            }

            // One border gives a 180° half ring facing away from it, two adjacent borders give a
            // 90° quarter ring, and otherwise the full 360° is used. Example: near the left edge
            // only, startAngle is 90 and maxAngle is 180.
            if (hitLeftBorder && !hitTopBorder && !hitBottomBorder)
            {
                m_RadLayout.startAngle = 90;
                m_RadLayout.maxAngle = 180f;
            }
            else if (hitRightBorder && !hitTopBorder && !hitBottomBorder)
            {
                m_RadLayout.startAngle = 270;
                m_RadLayout.maxAngle = 180f;
            }
            else if (hitTopBorder && !hitRightBorder && !hitLeftBorder)
            {
                m_RadLayout.startAngle = 0;
                m_RadLayout.maxAngle = 180f;
            }
            else if (hitBottomBorder && !hitRightBorder && !hitLeftBorder)
            {
                m_RadLayout.startAngle = 180;
                m_RadLayout.maxAngle = 180f;
            }
            else if (hitBottomBorder && hitRightBorder)
            {
                m_RadLayout.startAngle = 180;
                m_RadLayout.maxAngle = 90;
            }
            else if (hitBottomBorder && hitLeftBorder)
            {
                m_RadLayout.startAngle = 90;
                m_RadLayout.maxAngle = 90f;
            }
            else if (hitTopBorder && hitRightBorder)
            {
                m_RadLayout.startAngle = 270;
                m_RadLayout.maxAngle = 90;
            }
            else if (hitTopBorder && hitLeftBorder)
            {
                m_RadLayout.startAngle = 0;
                m_RadLayout.maxAngle = 90;
            }
            else
            {
                m_RadLayout.startAngle = 0;
                m_RadLayout.maxAngle = 360f;
            }
        }

        void ResetChildMenu()
        {
            // Only RadialMenuElement children are reset; buttons are left as they are.
            foreach (var radialObject in childObjects)
            {
                if (radialObject is RadialMenuElement)
                {
                    (radialObject as RadialMenuElement).Reset();
                }
            }

        }

        void ResetParentMenu()
        {
            if (m_parentRadialMenu == null)
            {
                return;
            }

            // Resets every sibling menu except this one, through the parent's childObjects list.
            foreach (var radialObject in m_parentRadialMenu.childObjects)
            {
                if (radialObject != this)
                {
                    if (radialObject is RadialMenuElement)
                    {
                        (radialObject as RadialMenuElement).Reset();
                    }
                }
            }
        }

        void OnDrawGizmos()
        {
            if (radialMenuManager != null)
            {
                // Draws the full ring radius around the element in the editor.
                Gizmos.DrawWireSphere(transform.position, radialMenuManager.radius);
            }
        }
    }
}
