/*
 * Wraps a movie clip as a two-state toggle: frame 1 shows activated, frame 2 not activated. Each
 * MOUSE_UP calls the overridable ButtonMouseUp hook, then flips Activated and the frame. Each
 * CLICK forwards the event to the callback given at construction. SetActivation and ResetState set
 * the state from code without calling that callback.
 */
using pumpkin.display;
using pumpkin.events;


public class WBCheckBox
{
    protected MovieClip m_root;
    public ImgContainer m_image;

    public bool Activated { get; private set; }

    private EventDispatcher.EventCallback m_listenerFunc;

    public WBCheckBox(MovieClip root, string path, string filename, EventDispatcher.EventCallback listenerFunc )
    {
        m_root = root;

        // The image is loaded into the "imageButton" child only when both path and filename are
        // given; otherwise m_image stays null.
        if (null != path && null != filename)
        {
            m_image = new ImgContainer(m_root.getChildByName("imageButton") as MovieClip, false);
            m_image.AddImage(path, filename);

        }

        m_listenerFunc = listenerFunc;

        // The toggle starts on the frame that matches Activated, which is false until
        // SetActivation or ResetState is called.
        root.gotoAndStop(GetFrameState());

        //Insertion des evenements
        root.addEventListener(MouseEvent.MOUSE_UP, DoMouseUp);
        root.addEventListener(MouseEvent.MOUSE_DOWN, DoMouseDown);
        root.addEventListener(MouseEvent.CLICK, DoAction);

    }

    public int GetFrameState()
    {
        return Activated ? 1 : 2;
    }

    public void SetActivation(bool isActivated)
    {
        Activated = isActivated;
        m_root.gotoAndStop(GetFrameState());
    }

    public void ResetState()
    {
        Activated = true;
        m_root.gotoAndStop(GetFrameState());
    }

    public void DoMouseUp(CEvent mouseEvent)
    {
        ButtonMouseUp( mouseEvent );

        Activated = !Activated;
        m_root.gotoAndStop(GetFrameState());

    }

    public void DoMouseDown(CEvent mouseEvent)
    {
        ButtonMouseDown( mouseEvent );
    }

    public void DoAction(CEvent mouseEvent)
    {
        m_listenerFunc(mouseEvent);
    }

    protected virtual void ButtonMouseUp(CEvent mouseEvent)
    {
    }

    protected virtual void ButtonMouseDown(CEvent mouseEvent)
    {
    }

    protected virtual void ButtonMouseLeave(CEvent mouseEvent)
    {
        // Goes to frame 1, the activated look, without changing Activated.
        m_root.gotoAndStop(1);
    }

}
