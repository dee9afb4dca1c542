/// <summary>
/// Bar that, on its first reach per activation, writes its wave number to the player and plays a
/// sound.
/// </summary>
public class WaveBar : WaveBarBase {

	public int wave { get; private set; }
	public void SetWave(int waveNumber) {
		Active(true);
		wave = waveNumber;
	}

	public override void Reached(Player player) {
		if (Fnished) {
			return;
		}
		player.currentWave = wave;
    soundManager.Instance.PlaySe("line",soundManger_clipState.SE);
		base.Reached(player);
  }

}
