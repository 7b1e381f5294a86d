using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the activation flash (BoltAnimation) over a stack that spends its activation, and tells
/// the caller when it ends. The BoltAnimation objects are made once by Initialize and reused.
/// </summary>
public class BoltAnimationManager : MonoBehaviour
{
    /// <summary>
    /// A BoltAnimation with its MovieClipBehaviour; without one, plain objects are made.
    /// </summary>
    public GameObject m_boltAnimationPrefab = null;

    /// <summary>
    /// Flashes that can play at once; a further one takes the oldest.
    /// </summary>
    public int m_boltAnimationCount = 3;

    private List<BoltAnimation> m_boltAnimations = null;
    private int m_nextBoltAnimation = 0;

    public bool IsPlaying
    {
        get
        {
            if (m_boltAnimations != null)
            {
                foreach (BoltAnimation bolt in m_boltAnimations)
                {
                    if (bolt.IsPlaying)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    public void Initialize()
    {
        m_boltAnimations = new List<BoltAnimation>();
        for (int i = 0; i < m_boltAnimationCount; i++)
        {
            GameObject boltObject;
            if (m_boltAnimationPrefab != null)
            {
                boltObject = Instantiate(m_boltAnimationPrefab) as GameObject;
            }
            else
            {
                boltObject = new GameObject();
                BoltAnimation newBolt = boltObject.AddComponent<BoltAnimation>();
                newBolt.m_boltAnimationClip = boltObject.AddComponent<MovieClipBehaviour>();
            }
            boltObject.name = "BoltAnimation_" + i;
            boltObject.transform.parent = transform;
            m_boltAnimations.Add(boltObject.GetComponent<BoltAnimation>());
        }
        m_nextBoltAnimation = 0;
    }

    /// <summary>
    /// Flashes over the stack's hud; onAnimationEnd gets the stack when the flash ends. In combat
    /// the hud stays hidden afterwards.
    /// </summary>
    public BoltAnimation PlayBoltAnimation(UnitStack unitStack, BoltAnimation.OnAnimationEnd onAnimationEnd, bool combat = false)
    {
        BoltAnimation bolt = GetBoltAnimation();
        bolt.Initialize(unitStack);
        bolt.AnimationEndCallback = onAnimationEnd;
        bolt.Play(combat);
        return bolt;
    }

    /// <summary>
    /// Flashes for unitStack over the hud of unitStackPosition, whose renderers stay hidden during
    /// the flash.
    /// </summary>
    public BoltAnimation PlayBoltAnimation(UnitStack unitStack, UnitStack unitStackPosition, BoltAnimation.OnAnimationEnd onAnimationEnd, bool combat = false)
    {
        BoltAnimation bolt = GetBoltAnimation();
        bolt.Initialize(unitStack, unitStackPosition);
        bolt.AnimationEndCallback = onAnimationEnd;
        bolt.Play(combat);
        return bolt;
    }

    public void UnloadBoltsMovieClip()
    {
        if (m_boltAnimations != null)
        {
            foreach (BoltAnimation bolt in m_boltAnimations)
            {
                bolt.UnloadMovieClip();
            }
        }
    }

    private BoltAnimation GetBoltAnimation()
    {
        // A free flash is taken first; with none free, the next one in turn is restarted.
        foreach (BoltAnimation bolt in m_boltAnimations)
        {
            if (!bolt.IsPlaying)
            {
                return bolt;
            }
        }
        BoltAnimation oldest = m_boltAnimations[m_nextBoltAnimation];
        m_nextBoltAnimation = (m_nextBoltAnimation + 1) % m_boltAnimations.Count;
        return oldest;
    }
}
