/// <summary>
/// Sorts a sound clip as background music or sound effect, each with a preload variant.
/// </summary>
public enum soundManger_clipState
{
    BGM,
    BGM_PRELOAD,
    SE,
    SE_PRELOAD,
}
