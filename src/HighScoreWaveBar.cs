/*
 * Bar that, once SetSprite has shown it, vibrates the device and plays the high-score sound on its
 * first reach, if vibration is supported and enabled.
 */
using UnityEngine;

public class HighScoreWaveBar : WaveBarBase {
	[SerializeField]
	private SpriteRenderer Render;
	public bool IsEnableVibration;

	public void SetSprite(Sprite sprite,bool useVibration) {
		Render.sprite = sprite;
		IsEnableVibration = useVibration;
		Active(true);
	}
	public override void Reached(Player player) {
		if (!Fnished && SystemInfo.supportsVibration && IsEnableVibration) {
			Handheld.Vibrate();
			soundManager.Instance.PlaySe("line_high_score",soundManger_clipState.SE);
		}
		base.Reached(player);
	}
}
