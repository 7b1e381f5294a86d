using UnityEngine;

/// <summary>
/// Camera places and transitions of one battle's 3D environment, set in the inspector: the bounds
/// of the point the camera looks at, the first in-game pose, the intro, journal and in-game poses,
/// and the duration and curve of each intro transition. IngameCameraController reads it through
/// m_cameraData; StartIngameToScenarioTransition writes CameraInitPos.
/// </summary>
public class CameraData : MonoBehaviour
{
    // Bounds of the projected point on x and z; a missing one leaves that side unbounded.
    public Transform CameraPosMin = null;
    public Transform CameraPosMax = null;

    // Pose the camera is placed at by Initialize, from which the scenario position is computed.
    public Transform CameraInitPos = null;

    // Poses of the intro: the scene opens on the first, the journal is read from the second.
    public Transform CameraStartPositionIntro = null;
    public Transform CameraStartPositionJournal = null;
    public Transform CameraStartPositionIngame = null;

    // Durations in seconds; the curves map the elapsed ratio (0 to 1) to the blend ratio.
    public float IntroToJournalDuration = 2.0f;
    public AnimationCurve IntroToJournalCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

    public float JournalToIngameDuration = 1.5f;
    public AnimationCurve JournalToIngameCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

    public float IngameToScenarioDuration = 1.5f;
    public AnimationCurve IngameToScenarioCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
}
