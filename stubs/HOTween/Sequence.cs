// Stand-in for Holoville.HOTween.Sequence (HOTween tween engine): src only declares a field of this type.
namespace Holoville.HOTween
{
    /// <summary>
    /// A timeline of tweens; the game only keeps a field of this type and never builds one.
    /// </summary>
    public class Sequence
    {
    }
}
