namespace Com.Tween.eTween
{
    /// <summary>
    /// The easing curves of the tween kit under the name eTween uses: the same Easing delegate and
    /// curve functions.
    /// </summary>
    public class Ease : Com.Tween.TweenKit.Ease
    {
    }
}
