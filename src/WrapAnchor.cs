/*
 * Builds two trigger anchors at the left and right edges of the camera view at start; each one
 * carries a WrapPlayer that moves the player across the screen.
 */
using UnityEngine;

/// <summary>
/// Camera Attach
/// </summary>
/// <description>開始時にカメラ左右にアンカーオブジェクトを生成する</description>
[RequireComponent(typeof(Camera))]
public class WrapAnchor : MonoBehaviour
{
    private Camera mainCamera_;

    [SerializeField]
    private float offsetX = 1.5f;

    [SerializeField]
    private Vector2 colliderSize = new Vector2(1f, 25f);

    void Start()
    {
        mainCamera_ = GetComponent<Camera>();
        CreateAnchor();
    }

    private void CreateAnchor()
    {
        // Viewport (0,0) at a depth of minus the camera's z gives the bottom-left corner of the
        // view on the z = 0 plane.
        Vector3 center = mainCamera_.ViewportToWorldPoint(new Vector3(0f, 0f, -transform.position.z));

        // left
        {
            GameObject go = new GameObject("LeftAnchor");
            // Parenting to the camera keeps the anchors at the screen edges as the camera moves.
            go.transform.SetParent(mainCamera_.transform);
            // Placed offsetX beyond the left edge at the bottom of the view, with the collider
            // centred there.
            go.transform.position = new Vector3(center.x - offsetX, center.y, 0f);

            //add collider
            var col = go.AddComponent<BoxCollider2D>();
            col.size = colliderSize;
            col.isTrigger = true;
            go.AddComponent<WrapPlayer>();
        }

        // right
        {
            GameObject go = new GameObject("RightAnchor");
            go.transform.SetParent(mainCamera_.transform);
            // Negating the left edge's x mirrors it across x = 0, and adding offsetX pushes it
            // outward.
            go.transform.position = new Vector3(-center.x + offsetX, center.y, 0f);

            //add collider
            var col = go.AddComponent<BoxCollider2D>();
            col.size = colliderSize;
            col.isTrigger = true;
            go.AddComponent<WrapPlayer>();
        }
    }

}
