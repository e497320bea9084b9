/*
 * Animator state behaviour that, when its state is entered, makes the Luncher singleton apply the
 * drawer state picked by the tiroir value set on that state.
 */
using UnityEngine;

public class LuncherNormalStateBehavior : StateMachineBehaviour
{
    /// <summary>
    /// The default of -1, or any value other than 0 to 3, makes entering the state do nothing.
    /// </summary>
    public int tiroir = -1;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        switch (tiroir)
        {
            case 0:
                Luncher.Instance.InitialState();
                break;
            case 1:
                Luncher.Instance.Tiroir1State();
                break;
            case 2:
                Luncher.Instance.Tiroir2State();
                break;
            case 3:
                Luncher.Instance.Tiroir3State();
                break;
            default:
                break;
        }
    }
}
