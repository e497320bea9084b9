/*
 * Loads a serialized mission asset by name from the Missions folder under Resources. It copies the
 * asset's tasks, step content and name into the MissionScript singleton, then assigns its animator
 * controllers to the content animators.
 */
using UnityEngine;

public class MissionSavingScript : MonoBehaviour
{
    public void LoadData(string _name)
    {
        // The cast expects the loaded asset to be a SerializeMissionObject.
        SerializeMissionObject _serializedMission = (SerializeMissionObject)Resources.Load("Missions/" + _name, typeof(SerializeMissionObject));
        MissionScript.Instance.MissionTaches = _serializedMission.Taches;
        MissionScript.Instance.m_missionStepContent = _serializedMission.MissionStepContent;
        MissionScript.Instance.MissionName = _serializedMission.MissionName;
        // Every animator in m_OtherAnimators gets the same shared controller, while the 3D
        // animator gets its own.
        foreach (Animator anim in ContentAnimationManager.Instance.m_OtherAnimators)
        {
            anim.runtimeAnimatorController = _serializedMission.OtherAnimatorController;
        }
        ContentAnimationManager.Instance.m_3DAnimator.runtimeAnimatorController = _serializedMission.DAnimator;
    }
}
