/*
 * Jumps the mission forward. It reinstalls one scene configuration, validates every activity and
 * operation of each task up to _tacheId, stopping at _operationId in that last task, then
 * refreshes the mission review UI and moves that task to its next operation. SetAnimatorBool
 * selects a camera and launches two named animations.
 */
using UnityEngine;

public class TestOperationPass : MonoBehaviour
{
    public int _tacheId;
    public int _operationId;

    public string _configurationName = string.Empty;
    public string _sceneconfigName = string.Empty;

    public void PassOperationButton()
    {
        SceneConfigManager.RemoveAllSceneConfig();
        SceneConfigManager.InstallSceneConfig(_configurationName, _sceneconfigName, null, 0, 0);

        // Both bounds are inclusive: with _tacheId 2 and _operationId 1, tasks 0 and 1 are
        // validated in full and task 2 through operations 0 and 1.
        for (int i = 0; i <= _tacheId; i++)
        {
            MissionScript.Instance.ActualTache = MissionScript.Instance.MissionTaches[i];

            int lastOperation = 0;

            if (i != _tacheId)
            {
                lastOperation = MissionScript.Instance.MissionTaches[i].m_TacheOperation.Count - 1;
            }
            else
            {
                lastOperation = _operationId;
            }

            for (int j = 0; j <= lastOperation; j++)
            {
                foreach (VEVHActivity activity in MissionScript.Instance.MissionTaches[i].m_TacheOperation[j].m_OperationActivities)
                {
                    // The current operation is set before each activity is validated and recorded
                    // as the last activity.
                    MissionScript.Instance.ActualOperation = MissionScript.Instance.MissionTaches[i].m_TacheOperation[j];
                    activity.ActivityValidate();
                    MissionScript.Instance.SetLastActivity(activity);
                }
                // Each operation is validated only after all of its activities.
                MissionScript.Instance.MissionTaches[i].m_TacheOperation[j].ValidateOperation();
            }
        }
        GUIManager.Instance.GetGUI<UIMissionReview>().ActuUI();
        MissionScript.Instance.MissionTaches[_tacheId].NextOperation();
    }

    public void SetAnimatorBool()
    {
        CameraManager.Instance.SelectCamera("Camera_Servante");

        // Null is passed as the content, so these animations have no content entry attached.
        ContentAnimationManager.Instance.LunchAnimation("Start_controle_materiel", null);

        ContentAnimationManager.Instance.LunchAnimation("test", null);
    }
}
