// Stand-in for NGUI's UIDragPanelContents: links a dragged object to its UIDraggablePanel (found in the parents when not set).
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	void Start()
	{
		for (Transform t = transform; draggablePanel == null && t != null; t = t.parent)
			draggablePanel = t.GetComponent(typeof(UIDraggablePanel)) as UIDraggablePanel;
	}
}
