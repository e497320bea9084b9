/*
 * Four public handlers with empty bodies that do nothing.
 */
using UnityEngine;

public class UITest : MonoBehaviour
{

    public void OnTest1()
    {

    }

    public void OnTest2()
    {

    }

    public void OnTest3()
    {

    }

    public void OnTest4()
    {

    }
}
