/*
 * Drives the player's vertical motion: an automatic bounce whenever it is falling or at rest over
 * ground, plus spring, boost and dropped jumps started from outside, and a barrier flag. isBoost
 * reports whether any boost-type jump or the barrier is active, tracked through boostCount. Each
 * jump restarts a watcher that switches the animation to falling once the player has been
 * descending for a few frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

[RequireComponent(typeof(Rigidbody2D), typeof(Collider2D))]
public class PlayerJump : MonoBehaviour
{
    [SerializeField] private float JumpForce = 290f;
    [SerializeField] private LayerMask GroundLayer;

    [SerializeField] private Transform groundCheck_a;
    [SerializeField] private Transform groundCheck_b;
    [SerializeField] private PlayerAnime anime;
	private float boostForce = 1100f;

	Rigidbody2D rigidbody2d_;
    public BoolReactiveProperty isAbleToJump;
    public BoolReactiveProperty isBoost;
	float boostDuration = 1f;
	float boostDurationWhenDropped = 2f;
	float boostForceInpulseForSpring = 40f;
	// Spring, boost and dropped jumps not yet ended; isBoost ends with the last of them.
	int boostCount = 0;
    Coroutine FallDownCoroutine = null;

	void Start()
	{
		this.isAbleToJump.Value = true;

		this.rigidbody2d_ = GetComponent<Rigidbody2D>();

		// Jump
		this.FixedUpdateAsObservable()
			.Where(_ => this.isAbleToJump.Value)
            .Where(_ => isFallDown_())
			.Where(_ => Physics2D.OverlapArea(this.groundCheck_a.position, this.groundCheck_b.position, this.GroundLayer))
            .Select(_ => Physics2D.OverlapArea(this.groundCheck_a.position, this.groundCheck_b.position, this.GroundLayer))
			.Subscribe(col => Jump(col));
        
        this.isBoost.Value = false;
	}

	private void Jump(Collider2D col)
	{
		var plf = col.GetComponent<IPlatformReaction>();
		if(plf != null)
		{
			// The platform landed on gets to react before the bounce force is applied.
			plf.React();
		}

		// Zeroing velocity first makes every bounce the same height whatever the fall speed; the
		// force, in the default Force mode, acts for one physics step.
		this.rigidbody2d_.velocity = Vector2.zero;
		this.rigidbody2d_.AddForce(new Vector2(0, this.JumpForce));
		JumpAnim();
		soundManager.Instance.PlaySe("jump", soundManger_clipState.SE);
	}

    bool isFallDown_()
    {
        return this.rigidbody2d_.velocity.y <= 0f;
    }

    public bool isUseBarria = false;
    public void Barria(bool isActive)
    {
        this.isUseBarria = isActive;
        // Turning the barrier off clears isBoost at once, even while boosts are still counted.
        this.isBoost.Value = isActive;
    }

    public void SpringJump()
    {
        // Stops the repeated thrust of a running boost or dropped jump; its pending boostEnd still
        // runs and balances its count.
        this.CancelInvoke("boostJump_");
        StartCoroutine(springJump());
    }
    
    public void BoostJump()
    {
        StartCoroutine(bJump());
    }

    public void DroppedJump()
    {
        StartCoroutine(droppedJump());
    }

	IEnumerator springJump()
	{
		soundManager.Instance.PlaySe("super_jump", soundManger_clipState.SE);
		this.boostCount++;
		this.isBoost.Value = true;

		JumpAnim();

		this.rigidbody2d_.velocity = Vector2.zero;
		this.rigidbody2d_.AddForce(new Vector2(0, this.boostForceInpulseForSpring), ForceMode2D.Impulse);
		yield return new WaitForSeconds(this.boostDuration);
		// The barrier or another running jump keeps isBoost true, so the timed end must not clear it.
		if (--this.boostCount == 0 && this.isUseBarria == false)
		{
			this.isBoost.Value = false;
		}
	}

    IEnumerator bJump()
	{
		soundManager.Instance.PlaySe("imo", soundManger_clipState.SE);
        this.boostCount++;
        this.isBoost.Value = true;

        JumpAnim();

        this.rigidbody2d_.velocity = Vector2.zero;
        InvokeRepeating("boostJump_", 0, 0.5f);
        yield return new WaitForSeconds(this.boostDuration);
        this.CancelInvoke("boostJump_");

        // boostEnd runs boostDuration + 1 seconds after the thrust stops, so the count drops 1 + 2
        // = 3 s after the jump started.
        Invoke ("boostEnd", this.boostDuration + 1f);
	}

	IEnumerator droppedJump()
	{
		soundManager.Instance.PlaySe("imo", soundManger_clipState.SE);
		this.boostCount++;
		this.isBoost.Value = true;
		this.isAbleToJump.Value = true;
		anime.Resurrection();
		JumpAnim();

		this.rigidbody2d_.velocity = Vector2.zero;
		InvokeRepeating("boostJump_", 0, 0.5f);
		yield return new WaitForSeconds(this.boostDurationWhenDropped);
		this.CancelInvoke("boostJump_");

		// Here the count drops 2 + 3 = 5 s after the dropped jump started.
		Invoke("boostEnd", this.boostDurationWhenDropped + 1f);
	}

    void JumpAnim()
    {
        anime.Jump();
        if(FallDownCoroutine != null)
        {
            this.StopCoroutine(FallDownCoroutine);
        }
        FallDownCoroutine = this.StartCoroutine(FallDownWatcher());
    }

    IEnumerator FallDownWatcher()
    {
        int idx = 0;
        while(true)
        {
            yield return new WaitForEndOfFrame();
            if(isFallDown_())
            {
                // idx counts descending frames, not necessarily consecutive ones; the fifth such
                // frame triggers the fall animation.
                if(idx > 3)
                {
                    anime.FallDown();
                    yield break;
                }
                else
                {
                    idx++;
                }
            }
        }
    }

	void boostJump_()
	{
		this.rigidbody2d_.AddForce(new Vector2(0, boostForce), ForceMode2D.Force);
	}

	void boostEnd()
	{
		if (--this.boostCount == 0 && this.isUseBarria == false)
		{
			this.isBoost.Value = false;
		}
	}

}
