/*
 * Design switches that do nothing unless AppVersion.IsUA() is true. ChangeColor steps the camera
 * background through a palette built in Awake, plus the starting color. TurnSpecial cycles three
 * looks: the default, Negative with a camera-space canvas, and a black-and-yellow mode that swaps
 * skins through SkinSprite and recolors the camera, pause icon and ground. Colors overwritten by
 * the black-and-yellow mode are saved on entry and restored on exit.
 */
using UnityEngine;
using UnityEngine.UI;

public class UADesignChanges : MonoBehaviour
{
  [SerializeField] private Camera targetBackgroundColor;
    private int colorIndex;
    private Color[] colors;
    private Color startBackgroundColor;
    [SerializeField] private Negative negative;
    [SerializeField] private Canvas canvas;
    private int loopDesigns;
    [SerializeField] private Image[] blackYellowBall;
    [SerializeField] private Image[] blackYellowWing;
    [SerializeField] private Image[] blackYellowHoop;
    [SerializeField] private Image[] normalWing;
    [SerializeField] private Image[] normalHoop;
    public static bool isBlackAndYellow;
    [SerializeField] private GameObject backgroundScroller;
    [SerializeField] private Image pauseIcon;
    [SerializeField] private SpriteRenderer ground;
    private Color cameraColor;
    private Color pauseColor;
    private Color groundColor;

    private void Awake()
    {
        // Captured before any change so the color cycle can return to it.
        startBackgroundColor = targetBackgroundColor.backgroundColor;

        string[] standardColors = new []
        {
            "BFF687",
            "BAF2FF",
            "D6BAFF",
            "FF9477",
            "FF85C9",
            "F4F150",
            "74FFC2"
        };

        colors = new Color[standardColors.Length];
        for (int i = 0; i < colors.Length; ++i)
            colors[i] = HexToColor(standardColors[i]);
    }

    public void ChangeColor()
    {
        if (!AppVersion.IsUA())
            return;

        // increase index
        colorIndex = (colorIndex + 1) % (colors.Length + 1);

        // if index corresponds to an actual color
        if (colorIndex < colors.Length)
            targetBackgroundColor.backgroundColor = colors[colorIndex];
        else
            targetBackgroundColor.backgroundColor = startBackgroundColor;
    }

    private static Color HexToColor(string hex)
    {
        if (hex.Length != 6)
            throw new UnityException("Hexadecimal code must have a length of 6");

        Color color = new Color(0f, 0f, 0f, 1f);

        // rgb
        for (int i = 0; i < 3; ++i)
            color[i] = (16f * HexCharToInt(hex[i * 2]) + HexCharToInt(hex[i * 2 + 1])) / 255f;

        return color;
    }

    private static float HexCharToInt(char hex)
    {
        switch (hex)
        {
            case 'A':
                return 10f;
            case 'B':
                return 11f;
            case 'C':
                return 12f;
            case 'D':
                return 13f;
            case 'E':
                return 14f;
            case 'F':
                return 15f;
            // Only uppercase A-F and digits are handled; any other char goes to float.Parse, which
            // throws.
            default:
                return float.Parse(hex.ToString());
        }
    }

    public void TurnSpecial()
    {
        if (!AppVersion.IsUA())
            return;

        // Cycles 0 -> 1 -> 2 -> 0. Because it starts at 0, the disable branch is reached only
        // after the enable branch has saved the original colors.
        ++loopDesigns;
        if (loopDesigns > 2)
            loopDesigns = 0;

        negative.enabled = (loopDesigns == 1);
        canvas.renderMode = (loopDesigns == 1) ? RenderMode.ScreenSpaceCamera : RenderMode.ScreenSpaceOverlay;

        if (loopDesigns == 2)
            EnableBlackAndYellowDesign();
        else if (loopDesigns == 0)
            DisableBlackAndYellowDesign();
    }

    private void EnableBlackAndYellowDesign()
    {
        cameraColor = targetBackgroundColor.backgroundColor;
        pauseColor = pauseIcon.color;
        groundColor = ground.color;

        // SkinSprite.SetSkin throws if no SkinSprite is registered, so at least one must exist at
        // this point.
        isBlackAndYellow = true;
        SkinSprite.SetSkin(Skin.SkinType.Ball, blackYellowBall);
        SkinSprite.SetSkin(Skin.SkinType.Wing, blackYellowWing);
        SkinSprite.SetSkin(Skin.SkinType.Hoop, blackYellowHoop);
        targetBackgroundColor.backgroundColor = new Color(1f, .98f, 0f);
        backgroundScroller.SetActive(false);
        pauseIcon.color = new Color(.67f, .08f, 1f);
        // An alpha of 0 renders the ground fully transparent.
        ground.color = new Color(.67f, .08f, 1f, 0f);
    }

    private void DisableBlackAndYellowDesign()
    {
        isBlackAndYellow = false;
        // Skins are restored by calling Select on each type's selected skin, not from saved
        // arrays.
        Skin.GetSelected(Skin.SkinType.Ball).Select();
        Skin.GetSelected(Skin.SkinType.Wing).Select();
        Skin.GetSelected(Skin.SkinType.Hoop).Select();
        targetBackgroundColor.backgroundColor = cameraColor;
        backgroundScroller.SetActive(true);
        pauseIcon.color = pauseColor;
        ground.color = groundColor;
    }
}
