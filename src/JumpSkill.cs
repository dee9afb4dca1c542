/*
 * Ties a chargeable jump skill to the player. The UI button spends one charge through Invoke,
 * ContinueInvoke jumps without spending one, and the charge count drives the button's label and
 * visibility.
 */
using System;
using UnityEngine;
using UniRx;

public class JumpSkill : SkillBase, IPlayerSkill
{
    public void Invoke(Player player)
    {
        if (!UseSkill())
        {
            return;
        }

        PlayerJump(player);
    }

    public void ContinueInvoke(Player player)
    {
        PlayerJump(player);
    }

    private void PlayerJump(Player player)
    {
        var playerJump = player.GetComponent<PlayerJump>();
        playerJump.DroppedJump();
    }

    protected override void Start()
    {
        // base.Start must run first because it creates availableTimes, which is subscribed below.
        base.Start();
        var player = GetComponent<Player>();

        UIManager.Instance.JumpSkillButton.onClick.AddListener(() =>
        {
            Invoke(player);
        });

        // ReactiveProperty emits its current value on subscribe, so the button starts hidden at
        // zero charges; AddTo ends the subscription when this object is destroyed.
        availableTimes
            .Do(x => UIManager.Instance.JumpSkillTimesText.text = x.ToString())
            .Select(x => x > 0)
            .Subscribe(x => UIManager.Instance.JumpSkillButton.gameObject.SetActive(x))
            .AddTo(gameObject);
    }
}
