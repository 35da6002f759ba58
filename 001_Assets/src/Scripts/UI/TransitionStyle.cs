/// <summary>
/// A transition style; Fade, its only member, is the default value.
/// </summary>
public enum TransitionStyle
{
	Fade,
}
