public enum TransitionStyle
{
	Fade,
}
