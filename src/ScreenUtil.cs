/*
 * Reports the world-space edges of the main camera's view, recomputed on each read.
 */
using UnityEngine;
using UniRx.Triggers;
using UniRx;

/// <summary>
/// 画面端の取得
/// </summary>
public class ScreenUtil : MonoBehaviour
{

    // 左端座標
    public static float screenLeftX
    {
        get
        {
            // Viewport (0,0) is the bottom-left corner and (1,1) the top-right; the z, e.g. 10 for
            // a camera at z=-10, is the distance from the camera, which lands on the z=0 plane.
            return Camera.main.ViewportToWorldPoint(new Vector3(0, 0, -Camera.main.transform.position.z)).x;
        }
    }

    // 右端座標
    public static float screenRightX
    {
        get
        {
            return Camera.main.ViewportToWorldPoint(new Vector3(1, 1, -Camera.main.transform.position.z)).x;
        }
    }

    // 上部座標
    public static float screenTopY
    {
        get
        {
            return Camera.main.ViewportToWorldPoint(new Vector3(1, 1, -Camera.main.transform.position.z)).y;
        }
    }

    // 下部座標
    public static float screenBottomY
    {
        get
        {
            return Camera.main.ViewportToWorldPoint(new Vector3(0, 0, -Camera.main.transform.position.z)).y;
        }
    }
}
