using UnityEngine;

// Sends functionName to receiver when its object is clicked (phase OnClick) or call is made: the argument is the
// point of the call when sendPoint, else this object. A menu tutorial trigger on the object (InitMenuTutorial)
// takes its step at the same time.
public class EventSendMessage : MonoBehaviour
{
	public GameObject receiver;
	public string functionName = string.Empty;
	public EventSendMessagePhase phase = EventSendMessagePhase.OnClick;
	public bool sendPoint;

	private MenuTutorialTrigger menuTutorialTrigger;

	public void InitMenuTutorial()
	{
		menuTutorialTrigger = GetComponent(typeof(MenuTutorialTrigger)) as MenuTutorialTrigger;
	}

	public void OnClick()
	{
		if (phase == EventSendMessagePhase.OnClick) call(transform.position);
	}

	public void call(Vector3 point)
	{
		if (menuTutorialTrigger != null) menuTutorialTrigger.OnAction();
		if (receiver == null || string.IsNullOrEmpty(functionName)) return;
		if (sendPoint) receiver.SendMessage(functionName, point, SendMessageOptions.DontRequireReceiver);
		else receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
