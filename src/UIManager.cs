using System.Collections.Generic;

/// <summary>
/// 界面栈：栈顶是当前显示的界面
/// </summary>
public class UIManager
{
    // GameFacade makes a new one when the game starts.
    public static UIManager Instance;

    private Stack<BasePanel> panelStack = new Stack<BasePanel>();

    public void PushPanel(BasePanel panel)
    {
        if (panelStack.Count > 0)
        {
            panelStack.Peek().OnPause();
        }
        panelStack.Push(panel);
        panel.OnEnter();
    }

    public void PopPanel()
    {
        panelStack.Pop().OnExit();
        if (panelStack.Count > 0)
        {
            panelStack.Peek().OnResume();
        }
    }
}
