/*
 * Drives the main camera. While playing it follows the ball on x; after a game over it coasts to a
 * stop from the ball's recent average speed. At each new game it sets the full-screen effects,
 * mirror flips and ground and ceiling heights. Flips scale the projection matrix, and two flags
 * record which axes are flipped. A vertical flip also negates the camera's y, which SyncBanner
 * sets from the banner height. Shake offsets the viewport rect and decays in LateUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class GameCamera : Singleton<GameCamera>, Kernel.INewGame, Kernel.IGameOver, Kernel.IContinue, Kernel.IBackToMenu
{
    /// <summary>
    /// Horizontal distance the camera keeps ahead of the ball, used both while following and when a
    /// continue snaps the camera back.
    /// </summary>
    public const float BALL_OFFSET = 3.5f;

    /// <summary>
    /// Units per second squared taken off finalVelocity each GameOver frame; an average speed of 6
    /// stops after 3 seconds.
    /// </summary>
    private const float DECELERATION = 2.0f;

    private Camera thisCamera;
    private float bound;
    private float orthoSize = 10.0f;
    /// <summary>
    /// Per-frame x velocities of the last ten Play frames, oldest first; OnGameOver averages and
    /// then clears them.
    /// </summary>
    private Queue<float> lastVelocities = new Queue<float>();
    private Pixelization pixelization;
    private GreyScale greyscale;
    private float finalVelocity;

    [SerializeField] private Transform ground;
    [SerializeField] private Transform ceiling;

    private const float BANNER_RATIO = 15.0f / 96.0f;
    /// <summary>
    /// The y position the camera sits at for the banner; it is negated while flipped vertically and
    /// is zero when there is no banner.
    /// </summary>
    private float offset;

    /// <summary>
    /// Record whether the projection matrix currently has its x or y axis negated; they must change
    /// only together with the matrix, through the Flip methods.
    /// </summary>
    private bool flippedHorizontally;
    private bool flippedVertically;

    /// <summary>
    /// Current shake strength in viewport units, its oscillation rate, and how much strength is
    /// lost per second.
    /// </summary>
    private float amplitude;
    private float frequency;
    private float fadeSpeed;

    private void Awake()
    {
        thisCamera = GetComponent<Camera>();
        // World x of the viewport's right edge, read once here; the bound methods treat it as a
        // distance either side of the camera's x.
        bound = thisCamera.ViewportToWorldPoint(Vector2.one).x;
        if (bound < 0.0f)
        {
            bound = -bound;
        }
        pixelization = GetComponent<Pixelization>();
        greyscale = GetComponent<GreyScale>();
    }

    public float GetUpperBound()
    {
        return bound + transform.position.x;
    }

    public float GetLowerBound()
    {
        return transform.position.x - bound;
    }

    /// <summary>
    /// Greys the screen for every game-over type except Cage, then averages the recorded velocities
    /// for the coast; with no recorded frames finalVelocity stays zero and the camera does not
    /// coast.
    /// </summary>
    public void OnGameOver(Kernel.GameOverType type)
    {
        if (type != Kernel.GameOverType.Cage && greyscale != null)
        {
            greyscale.Enable();
        }

        finalVelocity = 0.0f;
        foreach (var velocity in lastVelocities)
        {
            finalVelocity += velocity;
        }
        if (lastVelocities.Count > 0)
        {
            finalVelocity /= lastVelocities.Count;
        }

        lastVelocities.Clear();
    }

    private void LateUpdate()
    {
        if (Singleton<Kernel>.i.GetState() == Kernel.State.Play)
        {
            // The x change over deltaTime gives this frame's velocity, and the queue is trimmed
            // back to ten entries.
            var before = transform.position.x;
            transform.position = new Vector3(Singleton<Dunky>.i.GetPosition() + BALL_OFFSET, transform.position.y, transform.position.z);
            lastVelocities.Enqueue((transform.position.x - before) / Time.deltaTime);
            if (lastVelocities.Count > 10)
            {
                lastVelocities.Dequeue();
            }
        }
        else if (Singleton<Kernel>.i.GetState() == Kernel.State.GameOver)
        {
            // Clamping at zero stops the coast instead of reversing it.
            finalVelocity = Mathf.Clamp(finalVelocity - DECELERATION * Time.deltaTime, 0.0f, float.PositiveInfinity);
            transform.position = new Vector3(transform.position.x + finalVelocity * Time.deltaTime, transform.position.y, transform.position.z);
        }

        // Shake runs only while amplitude is above the threshold. Once it falls below, it snaps to
        // zero, and the final write below puts the rect back at (0, 0).
        if (amplitude > 0.001f)
        {
            amplitude -= Time.deltaTime * fadeSpeed;
            if (amplitude < 0.001f)
            {
                amplitude = 0.0f;
            }

            // The x and y offsets use different rate factors, so the two axes oscillate out of
            // step; the rect size stays at 1 by 1.
            thisCamera.rect = new Rect(amplitude * Mathf.Cos(1.52664f * Time.time * frequency), amplitude * Mathf.Sin(1.79246f * Time.time * frequency), 1.0f, 1.0f);
        }
    }

    /// <summary>
    /// Resets x to zero. Endless runs clear every flip and pixelization, while challenges take
    /// pixelization, mirror mode and narrowness from the current challenge.
    /// </summary>
    public void OnNewGame()
    {
        transform.position = new Vector3(0.0f, transform.position.y, transform.position.z);

        if (Singleton<Kernel>.i.IsEndless())
        {
            pixelization.enabled = false;
            ResetFlip();
            // Ground sits at -14.5 and ceiling at 14.5, each less the camera's y.
            ground.localPosition = new Vector3(0.0f, -1.45f * 10.0f - transform.position.y, ground.localPosition.z);
            ceiling.localPosition = new Vector3(0.0f, 1.45f * 10.0f - transform.position.y, ceiling.localPosition.z);
        }
        else
        {
            pixelization.enabled = Singleton<Kernel>.i.GetChallenge().pixel;
            // Each branch below drives both flags to a target from whatever the previous game
            // left, calling at most one Flip method. Without IsMirror the targets are Horizontal:
            // h only, Vertical: v only, Both: h and v, other: none. With IsMirror each target has
            // h toggled, so Horizontal means no flip and any other mode means h only.
            if (Singleton<ChallengesPage>.i.IsMirror())
            {
                switch (Singleton<Kernel>.i.GetChallenge().mirror)
                {
                case Challenge.MirrorMode.Horizontal:
                    ResetFlip();
                    break;

                case Challenge.MirrorMode.Vertical:
                    // Target is both flipped: from none, FlipBoth; from v only, FlipHorizontally;
                    // from h only, FlipVertically; already both, nothing.
                    if (!flippedHorizontally && !flippedVertically)
                    {
                        FlipBoth();
                    }
                    else if (!flippedHorizontally && flippedVertically)
                    {
                        FlipHorizontally();
                    }
                    else if (flippedHorizontally && !flippedVertically)
                    {
                        FlipVertically();
                    }
                    break;

                case Challenge.MirrorMode.Both:
                    if (flippedHorizontally && !flippedVertically)
                    {
                        FlipBoth();
                    }
                    else if (flippedHorizontally && flippedVertically)
                    {
                        FlipHorizontally();
                    }
                    else if (!flippedHorizontally && !flippedVertically)
                    {
                        FlipVertically();
                    }
                    break;

                default:
                    if (!flippedHorizontally && flippedVertically)
                    {
                        FlipBoth();
                    }
                    else if (!flippedHorizontally && !flippedVertically)
                    {
                        FlipHorizontally();
                    }
                    else if (flippedHorizontally && flippedVertically)
                    {
                        FlipVertically();
                    }
                    break;
                }
            }
            else
            {
                switch (Singleton<Kernel>.i.GetChallenge().mirror)
                {
                case Challenge.MirrorMode.Horizontal:
                    if (!flippedHorizontally && flippedVertically)
                    {
                        FlipBoth();
                    }
                    else if (!flippedHorizontally && !flippedVertically)
                    {
                        FlipHorizontally();
                    }
                    else if (flippedHorizontally && flippedVertically)
                    {
                        FlipVertically();
                    }
                    break;

                case Challenge.MirrorMode.Vertical:
                    if (flippedHorizontally && !flippedVertically)
                    {
                        FlipBoth();
                    }
                    else if (flippedHorizontally && flippedVertically)
                    {
                        FlipHorizontally();
                    }
                    else if (!flippedHorizontally && !flippedVertically)
                    {
                        FlipVertically();
                    }
                    break;

                case Challenge.MirrorMode.Both:
                    if (!flippedHorizontally && !flippedVertically)
                    {
                        FlipBoth();
                    }
                    else if (!flippedHorizontally && flippedVertically)
                    {
                        FlipHorizontally();
                    }
                    else if (flippedHorizontally && !flippedVertically)
                    {
                        FlipVertically();
                    }
                    break;

                default:
                    ResetFlip();
                    break;
                }
            }
            // Narrow challenges pull the ground and ceiling in to 9 units from centre instead of
            // 14.5.
            if (Singleton<Kernel>.i.GetChallenge().narrow)
            {
                ground.localPosition = new Vector3(0.0f, -0.9f * 10.0f - transform.position.y, ground.localPosition.z);
                ceiling.localPosition = new Vector3(0.0f, 0.9f * 10.0f - transform.position.y, ceiling.localPosition.z);
            }
            else
            {
                ground.localPosition = new Vector3(0.0f, -1.45f * 10.0f - transform.position.y, ground.localPosition.z);
                ceiling.localPosition = new Vector3(0.0f, 1.45f * 10.0f - transform.position.y, ceiling.localPosition.z);
            }
        }
    }

    public void OnBackToMenu()
    {
        if (greyscale != null)
        {
            greyscale.Disable();
        }
    }

    /// <summary>
    /// Removes the grey fade and snaps the camera back to the ball, since the GameOver coast may
    /// have carried it ahead.
    /// </summary>
    public void OnContinue()
    {
        if (greyscale != null)
        {
            greyscale.Disable();
        }
        transform.position = new Vector3(Singleton<Dunky>.i.GetPosition() + BALL_OFFSET, transform.position.y, transform.position.z);
    }

    /// <summary>
    /// Height is in screen pixels. For a 1000 pixel screen and a 100 pixel banner the size becomes
    /// 9.7 * 1000 / 900, about 10.78. Zero or negative height restores size 10 and no offset.
    /// </summary>
    public void SyncBanner(float height)
    {
        if (height > 0.0f)
        {
            orthoSize = 9.7f * Screen.height / (Screen.height - height);
            SetOrthographicSize(orthoSize);
            // The camera moves by half the banner height in world units, at the new size.
            offset = -PixelUnitToWorldUnit(height * 0.5f);
        }
        else
        {
            orthoSize = 10.0f;
            offset = 0.0f;
        }

        SetOrthographicSize(orthoSize);
        // Keeps the sign of the y offset in step with the vertical flip, as FlipVertically does.
        if (flippedVertically)
        {
            transform.position = new Vector3(transform.position.x, -offset, transform.position.z);
        }
        else
        {
            transform.position = new Vector3(transform.position.x, offset, transform.position.z);
        }
    }

    /// <summary>
    /// Projects the pixel distance and the screen origin through the camera and returns the
    /// absolute difference of their world y, so the result is never negative.
    /// </summary>
    private float PixelUnitToWorldUnit(float pixelAmount)
    {
        var worldAmount = thisCamera.ScreenToWorldPoint(new Vector3(0.0f, pixelAmount, 0.0f)).y;
        var zero = thisCamera.ScreenToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f)).y;
        return Mathf.Abs(worldAmount - zero);
    }

    private void SetOrthographicSize(float size)
    {
        thisCamera.orthographicSize = size;
    }

    /// <summary>
    /// Returns both flags to false with one call, choosing the Flip method that undoes exactly the
    /// axes currently flipped.
    /// </summary>
    private void ResetFlip()
    {
        if (flippedHorizontally)
        {
            if (flippedVertically)
            {
                FlipBoth();
            }
            else
            {
                FlipHorizontally();
            }
        }
        else if (flippedVertically)
        {
            FlipVertically();
        }
    }

    /// <summary>
    /// Multiplying the projection by a -1 x scale mirrors the image left to right; applying it
    /// twice restores the matrix.
    /// </summary>
    private void FlipHorizontally()
    {
        flippedHorizontally = !flippedHorizontally;
        var matrix = thisCamera.projectionMatrix;
        matrix *= Matrix4x4.Scale(new Vector3(-1.0f, 1.0f, 1.0f));
        thisCamera.projectionMatrix = matrix;
    }

    /// <summary>
    /// Also moves the camera to the other side of y zero, so the offset set by SyncBanner is
    /// negated along with the image.
    /// </summary>
    private void FlipVertically()
    {
        if (flippedVertically)
        {
            flippedVertically = false;
            transform.position = new Vector3(transform.position.x, offset, transform.position.z);
        }
        else
        {
            flippedVertically = true;
            transform.position = new Vector3(transform.position.x, -offset, transform.position.z);
        }
        var matrix = thisCamera.projectionMatrix;
        matrix *= Matrix4x4.Scale(new Vector3(1.0f, -1.0f, 1.0f));
        thisCamera.projectionMatrix = matrix;
    }

    /// <summary>
    /// Same result as one FlipHorizontally plus one FlipVertically, done with a single matrix
    /// multiply.
    /// </summary>
    private void FlipBoth()
    {
        flippedHorizontally = !flippedHorizontally;
        if (flippedVertically)
        {
            flippedVertically = false;
            transform.position = new Vector3(transform.position.x, offset, transform.position.z);
        }
        else
        {
            flippedVertically = true;
            transform.position = new Vector3(transform.position.x, -offset, transform.position.z);
        }
        var matrix = thisCamera.projectionMatrix;
        matrix *= Matrix4x4.Scale(new Vector3(-1.0f, -1.0f, 1.0f));
        thisCamera.projectionMatrix = matrix;
    }

    /// <summary>
    /// Has no effect unless the player is in the Fever test group; otherwise it replaces any shake
    /// in progress rather than adding to it.
    /// </summary>
    public void Shake(float amplitude, float frequency, float fadeSpeed)
    {
        if (ABTest.GetGroup() != ABTest.Group.Fever)
        {
            return;
        }
        this.amplitude = amplitude;
        this.frequency = frequency;
        this.fadeSpeed = fadeSpeed;
    }
}
