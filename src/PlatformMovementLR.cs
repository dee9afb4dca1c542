/*
 * Moves a platform horizontally at a constant speed and bounces it between the screen edges. Each
 * frame, the direction is re-evaluated against the edge checks before the platform is moved.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class PlatformMovementLR : MonoBehaviour
{
    [SerializeField] private float platformSpeed = 2f;
    [SerializeField] private float moveRangeOffset = 0.5f;

    Vector3 direction_;
    void Start()
    {
        // The starting direction is a coin flip, so platforms spawned together do not all move the
        // same way.
        direction_ = (Random.Range(0f, 1f) <= .5f) ? Vector3.right : Vector3.left;

        this.UpdateAsObservable()
            .Select(_ => 
            {
                // Turns right once x comes within moveRangeOffset of the left edge, and left near
                // the right edge. Otherwise, the last direction is kept.
                if ( isMovingRightDirection() )
                {
                    direction_ = Vector3.right;
                }
                else if ( isMovingLeftDirection() )
                {
                    direction_ = Vector3.left;
                }

                return direction_;
            })
            .Subscribe(d => 
            {
                // Scaled by deltaTime, so the speed is in units per second. Example: speed 2 at 60
                // fps moves about 0.033 per frame.
                transform.position += d * platformSpeed * Time.deltaTime;
            });
    }


    private bool isMovingRightDirection()
    {
        return ( transform.position.x - moveRangeOffset <= ScreenUtil.screenLeftX );
    }

    private bool isMovingLeftDirection()
    {
        return ( transform.position.x + moveRangeOffset >= ScreenUtil.screenRightX );
    }
}
