/*
 * Lays out an info popup with a title, description, icon and upgrade button, and re-anchors it
 * whenever its content changes. Each setter updates its widget, then calls correctPosition.
 * correctPosition pins the panel at x -300 and raises it by half the height of its widget bounds.
 * Between onShow and onHide, Update repeats this every frame. A click reaches onEvent, which runs
 * the OnEvent callback and then re-anchors.
 */
using UnityEngine;

[System.Serializable]
public class LinkerVillageInfo  : MonoBehaviourExt {

[SerializeField]
public UILabel title;

[SerializeField]
public UILabel description;

[SerializeField]
public UISprite icon;

[SerializeField]
public GameObject upgradeContainer;

[SerializeField]
public UILabel upgradeButtonLabel;

[SerializeField]
public UILabel upgradeLabel;

[SerializeField]
public UIRelativeContent upgradeButtonLabelContent;

[SerializeField]
public GameObject buttonEnabled;

[SerializeField]
public GameObject buttonDisabled;

private Transform tr;

public System.Func<bool> OnEvent;

public override void Start (  )
{
	tr = transform;
	// setUpgrade uses this component whenever both buttons exist. If the inspector left it empty,
	// it is taken from the label.
	if ( upgradeButtonLabelContent == null ) upgradeButtonLabelContent = upgradeButtonLabel.GetComponent(typeof(UIRelativeContent)) as UIRelativeContent;
}

public virtual void onEvent ( GameObject castObject  )
{
	if ( !( OnEvent == null ) ) OnEvent();
	correctPosition();
}

public virtual void setUpgrade ( bool state  )
{
	if ( upgradeContainer != null ) upgradeContainer.SetActive(state);
	if ( buttonEnabled != null && buttonDisabled != null) 
	if ( state ) upgradeButtonLabelContent.target = buttonEnabled.transform; else upgradeButtonLabelContent.target = buttonDisabled.transform;
	correctPosition();
}

public virtual void setActiveUpgrade ( bool state  )
{
	if ( buttonEnabled != null ) buttonEnabled.SetActive(state);
	if ( buttonDisabled != null ) buttonDisabled.SetActive(!state);
	correctPosition();
}

public virtual void setIcon ( string spriteName  )
{
	if ( icon != null ) icon.spriteName = spriteName;
	correctPosition();
}

public virtual void setTitle ( string text  )
{
	if ( title != null ) title.text = text;
	correctPosition();
}

public virtual void setDescription ( string text  )
{
	if ( description != null ) description.text = text;
	correctPosition();
}

public virtual void setUpgradeTitle ( string text  )
{
	if ( upgradeButtonLabel != null ) upgradeButtonLabel.text = text;
	correctPosition();
}

public virtual void setUpgradeDescription ( string text  )
{
	if ( upgradeLabel != null ) upgradeLabel.text = text;
	correctPosition();
}

public virtual void onShow (  ) { correctingPosition = true; }

public virtual void onHide (  ) { correctingPosition = false; }

public override void Update (  )
{
	if ( !correctingPosition ) return;
	correctPosition();
}

private bool correctingPosition;

public bool canCorrectPosition = true;

private void correctPosition (  )
{
	// Setting canCorrectPosition to false stops all re-anchoring, including the per-frame pass.
	if ( !( canCorrectPosition ) ) return;
	if ( tr == null ) tr = transform;
	Bounds b = NGUIMath.CalculateRelativeWidgetBounds(tr);
	tr.localPosition =   new Vector3( -300,  tr.localPosition.y,  tr.localPosition.z ) ;
	// y is half the bounds height, so a popup 240 units tall sits at y 120.
	float y = b.size.y/2;
	tr.localPosition =   new Vector3( tr.localPosition.x,  y,  tr.localPosition.z ) ;
}

}
