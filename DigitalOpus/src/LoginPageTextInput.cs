/*
 * Wraps a SWF text field so that focusing it opens the touch-screen keyboard and raises the parent
 * clip when the field would sit under that keyboard. The constructor records the parent's starting
 * y and listens for focus in and out. OnTextFieldIn opens the keyboard and shifts the parent.
 * Update, which the owner must keep calling while a keyboard is open, copies the keyboard text
 * into the field and ends the session once the keyboard is no longer active. OnTextFieldOut copies
 * the last text, closes the keyboard and moves the parent back.
 */
using pumpkin.display;
using UnityEngine;
using pumpkin.events;
using pumpkin.geom;
using pumpkin.text;

class LoginPageTextInput
{
	//ATTRIBUTES
	protected pumpkin.display.MovieClip m_root;
	protected pumpkin.display.MovieClip m_parentRoot;
	/// <summary>
	/// Parent y captured once at construction; focus loss always restores it, so any later move of
	/// the parent is undone on the next focus out.
	/// </summary>
	protected float m_initialPos;

	protected bool m_autoCorrection;
	protected bool m_multiLine;
	protected bool m_secure;
	protected bool m_alert;
	protected string m_defaultText;

	protected TextField m_text;

	/// <summary>
	/// Extra vertical margin added both in the hidden test and in the shift amount.
	/// </summary>
	protected float offset;
	protected TouchScreenKeyboardType m_keyboardType;
	protected TouchScreenKeyboard m_keyboard;

	protected string m_lastText;

	/// <summary>
	/// With Height 768 and 0.4, a field whose y lies below 307.2 counts as covered by the keyboard.
	/// </summary>
	protected float screenPercent = 0.4f;
	protected int Height = 768;

	public LoginPageTextInput(pumpkin.display.MovieClip parentRoot, 
	                          pumpkin.display.MovieClip root,
	                          TouchScreenKeyboardType type, 
	                          string defaultText = "Text", 
	                          bool autoCorrection = false, 
	                          bool multiLine = false, 
	                          bool secure = false, 
	                          bool alert = false)
	{
		m_root = root;
		m_parentRoot = parentRoot;

		m_initialPos = m_parentRoot.y;
		
		m_autoCorrection = autoCorrection;
		m_multiLine = multiLine;
		m_secure = secure;
		m_alert = alert;
		m_defaultText = defaultText;

		m_root.addEventListener(FocusEvent.FOCUS_IN, OnTextFieldIn);
		m_root.addEventListener(FocusEvent.FOCUS_OUT, OnTextFieldOut);

		// The child must be a TextField named "inputText"; otherwise m_text is null and the next
		// line throws.
		m_text = m_root.getChildByName("inputText") as TextField;
		m_text.multiline = multiLine;
		m_text.text = string.Empty;

		m_keyboardType = type;
	}

	public virtual MovieClip GetRoot ()
	{
		return m_root;
	}

	public virtual string GetTextFieldText()
	{
		string text = string.Empty;

		if (m_text != null)
			text = m_text.text;

		return text;
	}

	public virtual void SetTextFieldText(string text)
	{
		if (m_text != null)
			m_text.text = text;
	}

	public virtual TextField GetTextField ()
	{
		return m_text;
	}

	public bool IsTxtInputHiddenByKeyboard(){

		Debug.Log ("Parent y: " + m_parentRoot.y + " Root y: " + m_root.y +" = " + (m_parentRoot.y + m_root.y) + " | " + Height + " scaley " + GUIManager.Instance.GetStage().scaleY);
		// Example: parent y 100 plus root y 250 gives 350, which is above 307.2, so the field
		// counts as hidden.
		if(m_parentRoot.y + m_root.y + offset > Height * screenPercent )
			return true;
		return false;
	}

	public virtual void OnTextFieldIn(CEvent mouseEvent)
	{
		// The keyboard starts with the field's current text; m_defaultText is passed as its
		// placeholder.
		m_keyboard = TouchScreenKeyboard.Open (m_text.text, m_keyboardType, m_autoCorrection, m_multiLine, m_secure, m_alert, m_defaultText);
		
		if (IsTxtInputHiddenByKeyboard ()) 
		{
			// Raises the parent so the field's bottom edge lands on the threshold: with y 100 and
			// 250, height 40 and offset 0, it moves up by 82.8 to 17.2.
			m_parentRoot.y -= m_parentRoot.y + m_root.y + m_root.height + offset - Height * screenPercent;
		}

		Input.imeCompositionMode = IMECompositionMode.On;
	}

	public virtual void OnTextFieldOut(CEvent mouseEvent)
	{
		if (m_text != null) 
		{
			// Copies the text of the keyboard still open, so the text field shows what was
			// typed when focus leaves.
			if (m_keyboard != null && m_keyboard.active && m_keyboard.text != null)
				m_text.text = m_keyboard.text;
		}
		
		if (m_keyboard != null) 
		{
			m_keyboard.active = false;
			m_keyboard = null;
		}

		m_parentRoot.y = m_initialPos;

		Input.imeCompositionMode = IMECompositionMode.Off;
	}

	public virtual void Update()
	{
		if (m_keyboard != null) 
		{
			// Need that because the field user name/email seems to blink
			if(TouchScreenKeyboard.visible && TouchScreenKeyboard.hideInput)
			{
				TouchScreenKeyboard.hideInput =false;
			}
		}

		if (m_keyboard != null && m_text != null) 
		{
			// An inactive keyboard means input has ended: keep its final text, drop it and clear
			// stage focus.
			if (!m_keyboard.active) 
			{
				m_text.text = m_keyboard.text;
				m_keyboard = null;
				GUIManager.Instance.GetStage ().focus = null;
			}
			else if(m_keyboard.text != m_lastText)
			{
				m_lastText = m_keyboard.text;
				m_text.text = m_lastText;
			}
		}
	}
}
