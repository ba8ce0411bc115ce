/*
 * Keeps two rows of 16-unit background tiles, two per row, covering the camera as it moves along
 * x. Whichever tile falls too far behind is moved to the far side of its partner. Each list holds
 * its row in x order with the left tile at index 0, and every swap keeps that order. The rows
 * start half a tile apart so their seams do not line up.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundScroller : MonoBehaviour, Kernel.INewGame
{
    private const float BOUND = 16.0f;
    private const float HALF_BOUND = 8.0f;

    [SerializeField] private SpriteRenderer[] upperRow;
    [SerializeField] private SpriteRenderer[] lowerRow;

    private List<SpriteRenderer> upper = new List<SpriteRenderer>();
    private List<SpriteRenderer> lower = new List<SpriteRenderer>();

    private void Awake()
    {
        OnNewGame();
    }

    /// <summary>
    /// Only the first two sprites of each serialized row are used, so each array needs at least
    /// two. The tiles return to their starting x: the upper row at -8 and 8, the lower row at 0 and
    /// 16.
    /// </summary>
    public void OnNewGame()
    {
        upper.Clear();
        lower.Clear();

        upper.Add(upperRow[0]);
        upper.Add(upperRow[1]);
        lower.Add(lowerRow[0]);
        lower.Add(lowerRow[1]);

        upperRow[0].transform.position = new Vector3(-HALF_BOUND, HALF_BOUND, transform.position.z);
        upperRow[1].transform.position = new Vector3(HALF_BOUND, HALF_BOUND, transform.position.z);
        lowerRow[0].transform.position = new Vector3(0.0f, -HALF_BOUND, transform.position.z);
        lowerRow[1].transform.position = new Vector3(BOUND, -HALF_BOUND, transform.position.z);
    }

    private void Update()
    {
        // With the upper row at -8 and 8 and the camera at 8.5, 8.5 - (-8) is 16.5, so the left
        // tile jumps to 8 + 16 = 24 and the list becomes [8, 24].
        if (Singleton<GameCamera>.i.transform.position.x - upper[0].transform.position.x > BOUND)
        {
            var tmp = upper[0];
            upper.RemoveAt(0);
            tmp.transform.position = new Vector3(upper[0].transform.position.x + BOUND, HALF_BOUND, transform.position.z);
            upper.Add(tmp);
        }

        if (Singleton<GameCamera>.i.transform.position.x - lower[0].transform.position.x > BOUND)
        {
            var tmp = lower[0];
            lower.RemoveAt(0);
            tmp.transform.position = new Vector3(lower[0].transform.position.x + BOUND, -HALF_BOUND, transform.position.z);
            lower.Add(tmp);
        }

        // This is the mirror case for moving left: a right tile more than 16 ahead of the camera
        // moves to 16 left of the remaining tile. Each check moves at most one tile per row per
        // frame.
        if (upper[1].transform.position.x - Singleton<GameCamera>.i.transform.position.x > BOUND)
        {
            var tmp = upper[1];
            upper.RemoveAt(1);
            tmp.transform.position = new Vector3(upper[0].transform.position.x - BOUND, HALF_BOUND, transform.position.z);
            upper.Insert(0, tmp);
        }

        if (lower[1].transform.position.x - Singleton<GameCamera>.i.transform.position.x > BOUND)
        {
            var tmp = lower[1];
            lower.RemoveAt(1);
            tmp.transform.position = new Vector3(lower[0].transform.position.x - BOUND, -HALF_BOUND, transform.position.z);
            lower.Insert(0, tmp);
        }
    }
}
