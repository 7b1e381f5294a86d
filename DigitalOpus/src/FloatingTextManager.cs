using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the animated texts of combat losses and messages over the map. Texts asked at the same
/// place play one after the other; a text that pauses holds on its pause frame for
/// m_pauseDuration before it goes on. The FloatingText objects are kept and reused.
/// </summary>
public class FloatingTextManager : MonoBehaviour
{
    /// <summary>
    /// A FloatingText with its MovieClipBehaviour; without one, plain objects are made.
    /// </summary>
    public GameObject m_floatingTextPrefab = null;

    /// <summary>
    /// Seconds a pausing text holds before it finishes.
    /// </summary>
    public float m_pauseDuration = 1.0f;

    /// <summary>
    /// One place where texts are shown, with the text playing there and the ones waiting.
    /// </summary>
    private class TextPlace
    {
        public Vector3 m_position;
        public FloatingText m_playing = null;
        public float m_pauseEndTime = 0.0f;
        public bool m_pausing = false;
        public Queue<FloatingMessage> m_waiting = new Queue<FloatingMessage>();
    }

    private List<TextPlace> m_places = null;
    private List<FloatingText> m_freeTexts = null;
    private GameObject m_textRoot = null;

    /// <summary>
    /// True while a text plays or waits somewhere.
    /// </summary>
    public bool IsDisplaying
    {
        get
        {
            if (m_places == null)
            {
                return false;
            }
            foreach (TextPlace place in m_places)
            {
                if (place.m_playing != null || place.m_waiting.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Runs from InitEnd; texts asked before it are dropped.
    /// </summary>
    public void Initialize()
    {
        m_places = new List<TextPlace>();
        m_freeTexts = new List<FloatingText>();
        m_textRoot = new GameObject("FloatingTexts");
        m_textRoot.transform.parent = transform;
    }

    public void DisplayMessageAtCoord(string messageFirst, string messageSecond, Vector3 position, Color color, bool pauseAnim = true)
    {
        if (m_places == null)
        {
            return;
        }

        FloatingMessage message = new FloatingMessage();
        message.messageFirst = messageFirst;
        message.messageSecond = messageSecond;
        message.color = color;
        message.pauseAnim = pauseAnim;

        TextPlace place = GetPlace(position);
        place.m_waiting.Enqueue(message);
        if (place.m_playing == null)
        {
            PlayNext(place);
        }
    }

    /// <summary>
    /// Called by a FloatingText at the end of its animation; the next text waiting at that place
    /// plays.
    /// </summary>
    public void SetAnimIsOver(Vector3 position)
    {
        if (m_places == null)
        {
            return;
        }

        TextPlace place = FindPlace(position);
        if (place == null || place.m_playing == null)
        {
            return;
        }

        m_freeTexts.Add(place.m_playing);
        place.m_playing = null;
        place.m_pausing = false;
        PlayNext(place);
    }

    /// <summary>
    /// Called every frame by WBGameSceneManager; it only reads the clock, so calling it more than
    /// once a frame changes nothing.
    /// </summary>
    public void Update()
    {
        if (m_places == null)
        {
            return;
        }

        for (int i = m_places.Count - 1; i >= 0; i--)
        {
            TextPlace place = m_places[i];
            if (place.m_playing != null && place.m_pausing && Time.time >= place.m_pauseEndTime)
            {
                place.m_pausing = false;
                if (!place.m_playing.IsOver)
                {
                    place.m_playing.finishAnim();
                }
            }
            // Places with nothing left are forgotten.
            if (place.m_playing == null && place.m_waiting.Count == 0)
            {
                m_places.RemoveAt(i);
            }
        }
    }

    private void PlayNext(TextPlace place)
    {
        if (place.m_waiting.Count == 0)
        {
            return;
        }

        FloatingMessage message = place.m_waiting.Dequeue();
        FloatingText text = GetFreeText();
        place.m_playing = text;
        place.m_pausing = message.pauseAnim;
        place.m_pauseEndTime = Time.time + m_pauseDuration;
        text.gameObject.SetActive(true);
        text.Initialize(message, place.m_position);
    }

    private FloatingText GetFreeText()
    {
        if (m_freeTexts.Count > 0)
        {
            FloatingText free = m_freeTexts[m_freeTexts.Count - 1];
            m_freeTexts.RemoveAt(m_freeTexts.Count - 1);
            return free;
        }

        GameObject textObject;
        if (m_floatingTextPrefab != null)
        {
            textObject = Instantiate(m_floatingTextPrefab) as GameObject;
        }
        else
        {
            textObject = new GameObject("FloatingText");
            FloatingText newText = textObject.AddComponent<FloatingText>();
            newText.m_floatingTextClip = textObject.AddComponent<MovieClipBehaviour>();
        }
        textObject.transform.parent = m_textRoot.transform;
        return textObject.GetComponent<FloatingText>();
    }

    private TextPlace FindPlace(Vector3 position)
    {
        foreach (TextPlace place in m_places)
        {
            if (place.m_position == position)
            {
                return place;
            }
        }
        return null;
    }

    private TextPlace GetPlace(Vector3 position)
    {
        TextPlace place = FindPlace(position);
        if (place == null)
        {
            place = new TextPlace();
            place.m_position = position;
            m_places.Add(place);
        }
        return place;
    }
}
