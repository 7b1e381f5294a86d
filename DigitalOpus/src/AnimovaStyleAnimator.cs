/*
 * Declares plain data types: a two-part floating message with a color and a flag to pause
 * animation, plus an enum of effect kinds.
 */
using UnityEngine;

public struct FloatingMessage
{
    public string messageFirst;
    public string messageSecond;
    public Color color;
    public bool pauseAnim;
}

public enum FxType
{
    None,
    Fire,
    Fire2,
    Moving,
    MovingSecond,
    Hit,
    Death,
    FirePlane,
    DcaPlane,
    HitPlane,
    HitFatalPlane,
    DestroyPlane,
    Miss,
    BomberDropBomb,
    FighterDropBomb
}
