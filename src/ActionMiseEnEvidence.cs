/*
 * Turns highlighting on or off for the object the action is attached to. Objects on layer 5 use a
 * UIHighlighter, while other objects use a HighlightingSystem Highlighter. The private Init
 * fetches or adds both components on the first execution, and OnDestroy destroys them. The XML
 * carries the on flag, then blink only when on, then flashingFrequency only when blinking, and
 * Init(XmlElement) reads that same nested structure back. m_blinkAlready records whether blinking
 * has started, so later executions act differently.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using HighlightingSystem;

public class ActionMiseEnEvidence : ActionCYRAVIK
{
    public bool On;
    public bool Blink;

    public float FlashingFrequency;
    private Color _flashingStartColor = Color.blue;
    private Color _flashingEndColor = Color.cyan;

    private HighlightingSystem.Highlighter _highlighter;
    private UIHighlighter _uiHighlighter;

    private bool m_blinkAlready;

    public void Init(List<TypeDeclencheur> declencheurs, List<TypeDeclencheur> interrupteurs, string description,
                        float delay, bool blink, bool on, float flashingFrequency)
    {
        base.Init(declencheurs, interrupteurs, description, delay, false, string.Empty);
        Blink = blink;
        On = on;
        FlashingFrequency = flashingFrequency;
    }

    public override void Init(XmlElement xmlElement)
    {
        base.Init(xmlElement);

        // blink and flashingFrequency are read only where ToXML would have written them. Otherwise
        // Blink and FlashingFrequency keep their current field values.
        On = Convert.ToBoolean(xmlElement.Attributes["on"].Value);
        if (On)
        {
            Blink = Convert.ToBoolean(xmlElement.Attributes["blink"].Value);
            if (Blink)
                FlashingFrequency = Convert.ToSingle(xmlElement.Attributes["flashingFrequency"].Value);
        }

        m_blinkAlready = false;
    }

    public override XmlElement ToXML()
    {
        XmlElement xmlAction = base.ToXML();
        xmlAction.SetAttribute("on", Convert.ToString(On));
        if (On)
        {
            xmlAction.SetAttribute("blink", Convert.ToString(Blink));
            if (Blink)
            {
                xmlAction.SetAttribute("flashingFrequency", Convert.ToString(FlashingFrequency));
            }
        }
        return xmlAction;
    }

    protected override void ExecuteAction()
    {
        if (gameObjectAction != null)
        {
            // On layer 5, only Blink matters. With Blink set, the first execution starts the
            // UIHighlighter and each later one stops it. On and CanInteract are not checked in
            // this branch.
            if (gameObjectAction.gameObject.layer == 5)
            {
                if (_uiHighlighter == null)
                    Init();

                if (Blink)
                {
                    if (!m_blinkAlready)
                    {
                        _uiHighlighter.Init();
                        m_blinkAlready = true;
                    }
                    else
                    {
                        _uiHighlighter.Stop();
                    }
                }
            }
            else
            {
                if (_highlighter == null)
                    Init();

                // The highlight shows only when On is set and the object can currently be
                // interacted with. Every other case switches the highlighter off, so an action
                // with On false works as a switch-off.
                if (On && gameObjectAction.CanInteract)
                {
                    if (Blink)
                    {
                        // Flashing only starts while the current activity still waits to be done.
                        if (MissionScript.Instance.ActualActivity.m_status == VEVHActivity.Status.NonCommencee)
                        {
                            _highlighter.FlashingOn(_flashingStartColor, _flashingEndColor, FlashingFrequency);
                            m_blinkAlready = true;
                        }
                    }
                    else
                    {
                        _highlighter.ConstantOn(_flashingEndColor);
                    }
                }
                else
                {
                    _highlighter.Off();
                }
            }
        }
    }

    private void OnDestroy()
    {
        if (_highlighter != null)
        {
            Destroy(_highlighter);
        }

        if (_uiHighlighter != null)
        {
            Destroy(_uiHighlighter);
        }
    }

    /// <summary>
    /// Components already on the object are reused before new ones are added, so actions on the
    /// same object end up sharing them. See-through is turned off each time. A UIHighlighter is
    /// only added to layer 5 objects.
    /// </summary>
    private void Init()
    {
        _highlighter = gameObjectAction.gameObject.GetComponent<Highlighter>();
        if (_highlighter == null)
            _highlighter = gameObjectAction.gameObject.AddComponent<Highlighter>();
        _highlighter.SeeThroughOff();

        _uiHighlighter = gameObjectAction.gameObject.GetComponent<UIHighlighter>();
        if (_uiHighlighter == null)
        {
            if (gameObjectAction.gameObject.layer == 5)
                _uiHighlighter = gameObjectAction.gameObject.AddComponent<UIHighlighter>();
        }
    }
}
