/*
 * Drives the player Animator's jump, death and resurrection states. isDead makes Dead run only
 * once, with its sound effect, until Resurrection clears the flag.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerAnime : MonoBehaviour
{
    /// <summary>
    /// Parameter names are hashed once per instance, so later calls don't look up strings.
    /// </summary>
    private readonly int ANIM_JUMP = Animator.StringToHash("player_jump_state");
    private readonly int ANIM_DEAD = Animator.StringToHash("player_dead");
    private readonly int ANIM_RESURRECTION = Animator.StringToHash("player_resurrection");

    [SerializeField] Animator anim;

    bool isDead = false;

    public void Jump()
    {
        anim.SetBool(ANIM_JUMP, true);
    }

    public void FallDown()
    {
        anim.SetBool(ANIM_JUMP, false);
    }

    public void Dead()
    {
        // Repeated calls, such as touching several enemies, would otherwise replay the hit sound
        // and re-fire the death trigger.
        if ( isDead )
        {
            return;
        }

        isDead = true;

        //SE
        soundManager.Instance.PlaySe("hit_enemy", soundManger_clipState.SE);

        anim.SetTrigger(ANIM_DEAD);
    }

    public void Resurrection()
    {
        isDead = false;

        anim.SetTrigger(ANIM_RESURRECTION);
    }
}
