/*
 * Asset holding one mission's name, task list, step content and two animator controllers, with no
 * behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class SerializeMissionObject : ScriptableObject
{
    public string MissionName;
    public List<VEVHTache> Taches;
    public StepContent MissionStepContent;
    public RuntimeAnimatorController DAnimator;
    public RuntimeAnimatorController OtherAnimatorController;
}
