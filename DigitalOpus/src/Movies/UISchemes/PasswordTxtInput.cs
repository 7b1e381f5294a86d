using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using System;
using UnityEngine;

namespace Movies.UISchemes
{
    /// <summary>
    /// Text input that keeps the real text in m_password and shows one '*' per character.
    /// </summary>
    class PasswordTxtInput : LoginPageTextInput
    {
        protected string m_password = String.Empty;

        #region CONSTRUCTORS
        public PasswordTxtInput(MovieClip parentRoot, MovieClip root, UnityEngine.TouchScreenKeyboardType type, string defaultText = "Text", bool autoCorrection = false, bool multiLine = false, bool secure = false, bool alert = false)
            :base(parentRoot, root, type, defaultText, autoCorrection, multiLine, secure, alert)
        {
            // The default text is cleared so that it is never shown or taken as the password.
            m_text.text = String.Empty;
        }
        #endregion CONSTRUCTORS


        /// <summary>
        /// Returns the hidden password, not the asterisks that are displayed.
        /// </summary>
        public override string GetTextFieldText() { return m_password; }
        #region CONSOLE_READ
        /// <summary>
        /// Méthode ouvrant le clavier de la tablette
        /// </summary>
        /// <param name="mouseEvent">Evenement de la souris</param>
        public override void OnTextFieldIn(CEvent mouseEvent)
        {
            // Opened with the stored password, so the keyboard starts from the real text
            // rather than the masked asterisks.
            m_keyboard = UnityEngine.TouchScreenKeyboard.Open(m_password, m_keyboardType, m_autoCorrection, m_multiLine, m_secure, m_alert, m_defaultText);

            // On remonte le layout si du texte et d'autres éléments d'IHM se retrouvent sous le clavier
            if (IsTxtInputHiddenByKeyboard())
            {
                // Moves the parent up just enough that the bottom of the input plus offset sits at
                // the screen height times screenPercent.
                m_parentRoot.y = m_parentRoot.y - (m_parentRoot.y + m_root.y + m_root.height + offset - Height * screenPercent);
            }

            Input.imeCompositionMode = IMECompositionMode.On;
        }
        public override void OnTextFieldOut(CEvent mouseEvent)
        {
            if (m_keyboard != null)
            {
                m_keyboard.active = false;
                m_keyboard = null;
            }
            // On remet le layout à sa place initiale
            m_parentRoot.y = m_initialPos;
            Input.imeCompositionMode = IMECompositionMode.Off;
        }

        public override void Update()
        {
            // Forces the native input line to show while the keyboard is up.
            if (m_keyboard != null && UnityEngine.TouchScreenKeyboard.visible && UnityEngine.TouchScreenKeyboard.hideInput)
            {
                UnityEngine.TouchScreenKeyboard.hideInput = false;
            }
            // L'utilisateur a validé le mdp ( retour chariot ou 'done' )
            if (m_keyboard != null && m_text != null)
            {
                // A keyboard that is no longer active means the entry was submitted: the text is
                // stored, the keyboard is released and stage focus is cleared.
                if (!m_keyboard.active)
                {
                    m_password = m_keyboard.text;
                    m_text.text = String.Empty;
                    for (int i = 0; i < m_password.Length; i++)
                    {
                        m_text.text += '*';
                    }
                    m_keyboard = null;
                    GUIManager.Instance.GetStage().focus = null;
                }
                else if (m_keyboard.text != m_lastText)
                {
                    m_lastText = m_keyboard.text;
                    m_password = m_lastText;
                    m_text.text = String.Empty;
                    for (int i = 0; i < m_password.Length; i++)
                    {
                        m_text.text += '*';
                    }
                }
            }
        }
        #endregion CONSOLE_READ
    }
}
