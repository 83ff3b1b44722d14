/// <summary>
/// Stage of a spell icon in the runtime spell book: made and moving to its slot, waiting in it,
/// dragged out, flying back after a missed drop, and fading out on its slot.
/// </summary>
public enum RuntimeSpellMenuElementState
{
    Create,
    Wait,
    Drag,
    Return,
    ReturnEffect,
}
