/*
 * Empty virtual hooks that UIManager calls as panels are pushed, covered, uncovered and popped.
 */
using UnityEngine;

/// <summary>
/// 界面基类，由UIManager的界面栈调用
/// </summary>
public class BasePanel : MonoBehaviour
{
    public virtual void OnEnter() { }

    public virtual void OnPause() { }

    public virtual void OnResume() { }

    public virtual void OnExit() { }
}
