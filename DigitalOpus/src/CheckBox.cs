/*
 * Extends the two-state button with a checked flag. ClickOnCheckBox flips the flag and shows frame
 * 2 when it is checked and frame 1 when it is not. The base mouse-down, leave and up handlers are
 * overridden with empty bodies, so only ClickOnCheckBox changes the shown frame.
 */
using UnityEngine;
using pumpkin.display;
using pumpkin.events;

class CheckBox : TwoStateButton
{
    public bool Box { get; protected set; }
    public CheckBox(MovieClip root, string path, string filename, EventDispatcher.EventCallback listenerFunc) : base(root, path, filename, listenerFunc)
    {
        Box = false;
    }
    public virtual bool ClickOnCheckBox()
    {
        Box = !Box;
        Debug.Log("[ClickOnCheckBox] : " + Box);
        ChangeState();
        return Box;
    }
    private void ChangeState()
    {
        if (Box)
            m_root.gotoAndStop(2);
        else
            m_root.gotoAndStop(1);
    }
    protected override void ButtonMouseDown(CEvent mouseEvent)
    {
    }
    protected override void ButtonMouseLeave(CEvent mouseEvent)
    {
    }
    protected override void ButtonMouseUp(CEvent mouseEvent)
    {
    }
}
