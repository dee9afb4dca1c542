/*
 * Four sealed PropertyAttribute types, each keeping its constructor argument in a public readonly
 * field. TrackballGroupAttribute keeps nothing, and GetSetAttribute also carries a settable dirty
 * flag.
 */
namespace UnityEngine.PostProcessing
{
  public sealed class GetSetAttribute : PropertyAttribute
  {
    public readonly string name;
    public bool dirty;

    public GetSetAttribute(string name)
    {
      this.name = name;
    }
  }

  public sealed class MinAttribute : PropertyAttribute
  {
    public readonly float min;

    public MinAttribute(float min)
    {
      this.min = min;
    }
  }

  public sealed class TrackballAttribute : PropertyAttribute
  {
    public readonly string method;

    public TrackballAttribute(string method)
    {
      this.method = method;
    }
  }

  public sealed class TrackballGroupAttribute : PropertyAttribute
  {
    public TrackballGroupAttribute()
    { }
  }
}
