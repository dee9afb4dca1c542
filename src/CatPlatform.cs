/*
 * Makes a platform hop sideways when React is called. Start picks left or right once at random.
 * RunAway then waits 0.2 s and tweens a 3-second multi-hop jump, and isReactRunning stays set for
 * the whole jump so any React during it does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CatPlatform : MonoBehaviour, IPlatformReaction
{
    bool isReactRunning = false;
    private float duration = 3f;
    private float endPointAdditiveVal = 20f;

    void Start()
    {
        if (Random.Range(0, 2) == 0)
        {
            Invert();
        }
    }

    void Invert()
    {
        endPointAdditiveVal *= -1;
        GetComponent<SpriteRenderer>().flipX = true;
    }

    public void React()
    {
        StartCoroutine(RunAway());
    }

    IEnumerator RunAway()
    {
        if ( isReactRunning )
        {
            yield break;
        }

        isReactRunning = true;

        yield return new WaitForSeconds(0.2f);

        // The target is the current x plus endPointAdditiveVal (20, or -20 after Invert) at the
        // same y, reached in 10 hops of power 0.5 over duration seconds.
        transform.DOJump(new Vector3(transform.position.x + endPointAdditiveVal, transform.position.y), 0.5f, 10, duration);

        yield return new WaitForSeconds(duration);

        isReactRunning = false;
    }
}
