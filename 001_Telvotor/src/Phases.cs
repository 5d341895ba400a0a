/// <summary>
/// Five states numbered 0–4 in declared order; an unset Phases reads as disabled.
/// </summary>
public enum Phases
{
    disabled,
    moving,
    during,
    began,
    ended
}
