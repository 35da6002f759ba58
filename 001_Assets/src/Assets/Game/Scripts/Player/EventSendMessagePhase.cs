// When an EventSendMessage sends its message: on a click on its object, or only when called.
public enum EventSendMessagePhase
{
	OnClick,
	Manual,
}
