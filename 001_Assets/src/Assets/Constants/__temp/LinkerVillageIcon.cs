/*
 * Drives a village icon's capture bars. Each frame checkProgress fills the bar of every player
 * marked by addPlayer, drains the others, and fires onCatch when a bar is full. The icon also
 * shows level, cost and mining feedback. A change of level or captor triggers a short scale pop
 * that depends on init having set the base scale. players, values and progressSpritePlayer are
 * indexed together by player id minus one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LinkerVillageIcon  : MonoBehaviourExt {

private Vector3 _scale = Vector3.zero;

[SerializeField]
public float scaleFactorBig = 2f;

[SerializeField]
public float scaleFactorNormal = 1f;

[SerializeField]
public new GameObject panel;

[SerializeField]
public UISprite miningSprite;

[SerializeField]
public Transform miningIcon;

[SerializeField]
public UISprite miningIconIcon;

[SerializeField]
public UISprite icon;

[SerializeField]
public TextMesh costLabel;

[SerializeField]
public TextMesh lvlLabel;

[SerializeField]
public GameObject lvlBack;

[SerializeField]
public UISprite[] progressSpritePlayer;

[SerializeField]
public float[] values = new float[5];

[SerializeField]
public bool[] players = new bool[5];

[SerializeField]
public EventSendMessage eventSendMessage;

private float progressValue;

private int ownerId;

private int playerIdToCatch;

private bool isOwner;

private float value;

private bool progressClear;

public System.Action<int> onCatch;

public System.Action<int> onStartCatch;

private bool canUpgrade;

private int lastLevelId;

private int lastPlayerId;

/// <summary>
/// Call this before any scale pop. _scale stays zero until here, so an earlier pop would shrink the
/// icon to nothing.
/// </summary>
public virtual void init ( bool canUpgrade  )
{
	_scale = Vector3.one;
	panel = App.barsPanel3D.gameObject;
	this.canUpgrade = canUpgrade;
	if (!this.canUpgrade) {
		lvlBack.SetActive(false);
		lvlLabel.gameObject.SetActive(false);
	}
}

public virtual void setReceiverTag ( string tag  )
{
	if ( eventSendMessage != null ) eventSendMessage.gameObject.tag = tag;
}

public virtual void setReceiver ( GameObject go  )
{
	if ( eventSendMessage != null ) eventSendMessage.receiver = go;
}

public virtual void setLevel ( int level  )
{
	if ( lvlLabel != null ) lvlLabel.text = level.ToString();
	tweenScaleLevel( level );
}

public virtual void hide (  )
{
}

public virtual void show ( float miningTime  )
{
	if ( lvlLabel != null ) if ( canUpgrade ) lvlLabel.gameObject.SetActive( true ); else lvlLabel.gameObject.SetActive( false );
	if ( miningTime == 0 ) miningIcon.gameObject.SetActive(false);
}

public virtual void setCost ( float cost  ) { costLabel.text = cost.ToString(); }

public virtual void setCost ( string cost  ) { costLabel.text = cost; }

public virtual void setIcon ( string icon  )
{
	this.icon.spriteName = icon;
	this.miningIconIcon.spriteName = icon;
}

public virtual void setMiningProgress ( float time ,  float stepTime  )
{
	if ( miningSprite == null ) return;
	// Fill is the time left until stepTime as a fraction of time, since the *100 and /100 cancel
	// out. With time 10 and stepTime four seconds ahead, the fill is 0.4, falling to 0 at
	// stepTime.
	float stepTimeNow = stepTime-Time.time;
	float percent = ( ((stepTimeNow*100f)/time)/100f );
	(miningSprite as UIFilledSprite).fillAmount = percent;
}

public virtual void onMining (  )
{
	Color color = Color.white;
	miningIcon.gameObject.SetActive(true);
	miningIconIcon.color = color;
	this.miningIcon.localPosition = new Vector3(0, -20, 0);
	color.a = 0;
	TweenPosition.Begin(miningIcon.gameObject, 2f, new Vector3(0, 150, 0));
	TweenColor.Begin(miningIconIcon.gameObject, 2f, color);
	// A coroutine cannot start on an inactive object, so in that case the icon is hidden at once
	// instead of after the 2 second tween.
	if ( !( gameObject.activeInHierarchy ) ) miningIcon.gameObject.SetActive(false); else this.StartCoroutine( hideMining(2f) );
}

private System.Collections.IEnumerator hideMining ( float time  )
{
	yield return new WaitForSeconds(time);
	miningIcon.gameObject.SetActive(false);
}

public virtual void setProgress (  )
{
	for (int i=0; i<progressSpritePlayer.Length; i++)
	{
		(progressSpritePlayer[i] as UIFilledSprite).fillAmount = values[i];
	}
}

public virtual void resetProgress (  )
{
	for (int i=0; i<progressSpritePlayer.Length; i++)
	{
		values[i] = 0;
	}
}

/// <summary>
/// Clears every player flag, whatever ownerId is. After this, the next addPlayer for each id fires
/// onStartCatch again.
/// </summary>
public virtual void clearPlayers ( int ownerId  ) { players = new bool[5]; }

public virtual void addPlayer ( int playerId  )
{
	if ( playerId == 0 ) return;
	// действие по захвату
	if ( !( players[playerId-1] ) ) onStartCatch.Call(new object[] { playerId });
	players[playerId-1] = true;
}

public virtual int getPlayerCatch (  ) { return playerIdToCatch; }

public virtual bool isProgressClearFor ( int playerId  ) { if ( playerId == 0 ) return false; return ( values[playerId-1]>=1f ); }

private void tweenScaleLevel ( int levelId  )
{
	// The icon pops only when the level differs from the last one. lastLevelId starts at 0, so a
	// first setLevel(0) does not pop.
	if ( lastLevelId == levelId ) return;
	lastLevelId = levelId;
	
	Vector3 forScale = _scale * scaleFactorBig;
	Vector3 normalScale = _scale * scaleFactorNormal;
	transform.localScale = forScale;
	TweenScale.Begin(gameObject, 0.5f, normalScale);
}

private void tweenScale ( int playerId  )
{
	if ( lastPlayerId == playerId ) return;
	lastPlayerId = playerId;
	
	Vector3 forScale = _scale * scaleFactorBig;
	Vector3 normalScale = _scale * scaleFactorNormal;
	transform.localScale = forScale;
	TweenScale.Begin(gameObject, 0.5f, normalScale);
}

public virtual void checkProgress ( float timeToCatch  )
{
	
	int i = 0;
	int catchers = 0;
	for (i=0; i<progressSpritePlayer.Length; i++) if ( players[i] ) catchers++;
	// With no catchers, every bar freezes: nothing fills and nothing drains.
	if ( catchers == 0 ) return;
	
	float sum = 0;
	// sum covers all values. Once the total reaches 1, catchers stop gaining while absent players
	// keep draining, until the total drops below 1 again.
	for (i=0; i<values.Length; i++) sum += values[i];
	for (i=0; i<progressSpritePlayer.Length; i++)
	{
		if ( players[i] ) {
			// Bars move at 1/timeToCatch per second. With timeToCatch 5, an empty bar fills in 5
			// seconds.
			if ( !( sum >= 1f ) ) values[i] = values[i]+Time.deltaTime/timeToCatch;
		}
		else
			values[i] = values[i]-Time.deltaTime/timeToCatch;
		// A full bar is clamped to 1, and onCatch fires with the 1-based id on every call while
		// the bar stays full. tweenScale pops only when the caught id changes.
		if ( !( values[i]<1f ) ) {
			values[i] = 1f;
			if ( !( onCatch == null ) ) {
				onCatch.Call(new object[] { i+1 });
				tweenScale(i+1);
			}
		}
		if ( !( values[i]>0 ) ) values[i] = 0;
	}
	setProgress();
}

}
