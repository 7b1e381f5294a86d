using UnityEngine;
using pumpkin.events;
using pumpkin.swf;
using pumpkin.display;
using pumpkin.text;

/// <summary>
/// World-space combat text that plays once, may hold mid-animation, and always turns to match the
/// camera.
/// </summary>
public class FloatingText : MonoBehaviour 
{
	/// <summary>
	/// Frame at which a paused message stops; it is held on the frame after this one.
	/// </summary>
	private const int PAUSEFRAME = 9;

	/// <summary>
	/// Character update animation. 
	/// We use Unity style material to display it on texture
	/// </summary>
	public MovieClipBehaviour m_floatingTextClip;
	
	/// <summary>
	/// The floating animation.
	/// </summary>
	public MovieClip m_floatingTextAnim;

	public bool IsOver{ get; set;}
	
	/// <summary>
	/// The offset.
	/// </summary>
	public Vector3 m_offset;
	
	/// <summary>
	/// The time.
	/// </summary>
	public float m_time;
	
	/// <summary>
	/// The offset on the Y axis.
	/// </summary>
	public float offsetY;

	private Vector3 m_textPosition;

	private bool isPaused;
	
	/// <summary>
	/// Initialize the specified message and textPosition.
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="textPosition">Text position.</param>
	public void Initialize(FloatingMessage message, Vector3 textPosition)
	{
		m_textPosition = textPosition; 
		IsOver = false;

		gameObject.transform.position = textPosition;

		// Both text chains live under animText/textContainer and share the message color.
		TextField textChain1 = m_floatingTextClip.movieClip.getChildByName("animText").getChildByName("textContainer").getChildByName("textchain1") as TextField;
		textChain1.text = message.messageFirst;
		textChain1.colorTransform = message.color;
		
		TextField textChain2 = m_floatingTextClip.movieClip.getChildByName("animText").getChildByName("textContainer").getChildByName("textchain2") as TextField;
		textChain2.text = message.messageSecond;
		textChain2.colorTransform = message.color;

		// Cached after the texts are set; Update does nothing until this is assigned.
		m_floatingTextAnim = m_floatingTextClip.movieClip.getChildByName("animText") as MovieClip;

		isPaused = message.pauseAnim;
		m_floatingTextAnim.gotoAndPlay(1);
		// Non-looping so the animation stays on its last frame, where Update detects the end.
		m_floatingTextAnim.looping = false;
		IsOver = false;
	}
	
	/// <summary>
	/// Method call when animation is over.
	/// </summary>
	/// <param name="arg">Argument.</param>
	public void OnAnimEnd(object arg)
	{
		Vector3 textPosition = m_textPosition;

		// Guard so the scene manager is told only once per play even if the last frame is seen
		// across several updates.
		if(!IsOver)
		{
			WBGameSceneManager.GetSceneManager().m_floatingText.SetAnimIsOver(textPosition);
			m_floatingTextAnim.gotoAndStop(1);
			IsOver = true;
		}
	}

	/// <summary>
	/// Releases a held message and resumes play from the pause frame toward the end.
	/// </summary>
	public void finishAnim()
	{
		isPaused = false;
		m_floatingTextAnim.play();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public void Update()
	{
		if(m_floatingTextAnim != null && !IsOver)
		{
			// End is detected by polling the frame rather than by an event.
			if(m_floatingTextAnim.getCurrentFrame() == m_floatingTextAnim.getTotalFrames())
			{
				OnAnimEnd(m_textPosition);
			}

			// Stops one frame past PAUSEFRAME, so the check does not match again while held.
			if(isPaused && m_floatingTextAnim.getCurrentFrame()== PAUSEFRAME) 
			{
				m_floatingTextAnim.gotoAndStop(PAUSEFRAME+1);
			}
		}

		// Copying the camera rotation keeps the text facing the view every frame, even after it
		// has ended.
		gameObject.transform.rotation = WBGameSceneManager.GetSceneManager().m_cameraController.camera.transform.rotation;
	}
}
