using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The launcher's drawers (tiroirs), switched by the animator states of LuncherNormalStateBehavior.
/// </summary>
public class Luncher : MonoBehaviour
{
    private static Luncher _instance;
    public static Luncher Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Luncher>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Drawers 1 to 3, in order.
    /// </summary>
    public List<GameObject> tiroirs;

    public void InitialState()
    {
        ShowTiroir(-1);
    }

    public void Tiroir1State()
    {
        ShowTiroir(0);
    }

    public void Tiroir2State()
    {
        ShowTiroir(1);
    }

    public void Tiroir3State()
    {
        ShowTiroir(2);
    }

    /// <summary>
    /// Shows the drawer at index and hides the others; -1 closes them all.
    /// </summary>
    private void ShowTiroir(int index)
    {
        for (int i = 0; i < tiroirs.Count; i++)
        {
            tiroirs[i].SetActive(i == index);
        }
    }
}
