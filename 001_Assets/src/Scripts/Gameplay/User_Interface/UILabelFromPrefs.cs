/*
 * Fills the UILabel on this object from a stored preference value and can animate one or two
 * progress bars from it. Each prefs update (if enabled and active, or always with updateAlways)
 * runs check. check calls init, then hideShow, which hides or shows the widgets when the value is
 * empty. If the label is still shown, checkValue reads and formats the value and calls replace
 * only when something changed. replace fills the "##" placeholders, and update writes the label
 * and sets the bar targets, which smoothScale advances on each UpdateHalf. A
 * UILabelFromPrefsBridge on the same object can supply the template text instead.
 */
using System;
using System.Text;
using UnityEngine;

[System.Serializable]
public class UILabelFromPrefs : UIPrefs
{
	/// <summary>
	/// Chooses how key is read: Int through GetIntSecure, String as stored, and Time or DateTime as
	/// a float formatted by Misc.
	/// </summary>
	[System.Serializable]
	public enum ValuesType
	{
		Int,
		String,
		Time,
		DateTime,
	}

    /// <summary>
    /// Main template; every "##" is replaced with the current value.
    /// </summary>
    public string text;
    public string key;
    /// <summary>
    /// Second template placed after text; its "##" receives the raw integer stored under appendKey.
    /// </summary>
    public string appendText;
    public string appendKey;
    /// <summary>
    /// With appendPercent, the append key holds a percentage of value instead of an absolute
    /// amount.
    /// </summary>
    public bool appendPercent;
    public bool minusAppendValue;
    public bool hideOnZero;
    public GameObject[] hideObject;
    public bool hideAppendOnZero;
    public UISlicedSprite progressSprite;
    public UISlicedSprite progressAppendSprite;
    /// <summary>
    /// X scale a bar reaches when its value equals maxValue.
    /// </summary>
    public int progressMax;
    public string maxValueKey;
    /// <summary>
    /// When above zero, values are wrapped modulo this and the bars animate. It can be overwritten
    /// from maxValueKey or from the append key.
    /// </summary>
    public int maxValue;
    public bool updateMaxValueFromAppend;
    public ValuesType valuesType;

    /// <summary>
    /// True while hideOnZero has hidden the widgets; it stops value refresh and bar animation.
    /// </summary>
    bool hided;
    bool appendHided;
    UILabel label;
    string curValue;
    string curAppendValue;

    int value;
    int appendValue;

	UITable uiTableToRefresh;
	UILabelFromPrefsBridge uiBridge;

	public bool updateAlways;
	
	public bool updateEveryFrame;
	float progressTimer;
	float appendProgressTimer;
	/// <summary>
	/// Set whenever a new value is read, so update restarts the bar animations even if they are
	/// still moving.
	/// </summary>
	bool forceChange;
	
	bool progressMoving;
	bool appendProgressMoving;
	float progressFrom;
	float progressTo;
	float appendProgressFrom;
	float appendProgressTo;
	
	bool inited;

	public UILabelFromPrefs ( )
	{
		this.text = string.Empty;
		this.key = string.Empty;
		this.appendText = string.Empty;
		this.appendKey = string.Empty;
		this.maxValueKey = string.Empty;
		this.valuesType = ValuesType.Int;
	}

    /// <summary>
    /// Waits one frame and then retries replace; it is used while the bridge text is still empty.
    /// </summary>
    System.Collections.IEnumerator replaceYield()
    {
        yield return null;
        replace();
    }

	void replace ( )
	{
		// Copies the bridge text into appendText or text according to bridgePlace. If that text is
		// empty, the label is left untouched and the whole replace is retried next frame.
		if ( !( this.uiBridge == null ) )
		{
			if ( this.uiBridge.bridgePlace == UILabelFromPrefsBridge.BridgePlace.Append )
			{
				this.appendText = this.uiBridge.text;
				if ( string.IsNullOrEmpty ( this.appendText ) )
				{
                    StartCoroutine(this.replaceYield());
                    return;
				}
			}
			else
			{
				this.text = this.uiBridge.text;
				if ( string.IsNullOrEmpty ( this.text ) )
				{
                    StartCoroutine(this.replaceYield());
                    return;
				}
			}
		}
		string mainPart = this.text ;
		// For example, text "Gold: ##" with curValue "150" gives "Gold: 150".
		mainPart = mainPart.Replace ( "##", string.Empty + this.curValue ) ;
		string appendPart = this.appendText ;
		appendPart = appendPart.Replace ( "##", string.Empty + this.curAppendValue ) ;
		if ( this.appendHided )
		{
			appendPart = string.Empty ;
		}
		this.update ( string.Empty + mainPart + string.Empty + appendPart ) ;
	}

	void checkValue()
	{
		string newValue = null ;
        if (valuesType == ValuesType.Int)
        {
            value = PlayerPrefsExt.GetIntSecure(key, 0);
            if (!string.IsNullOrEmpty(appendKey))
            {
                // appendValue is the value after applying the append amount. With value 200, an
                // append of 15 and appendPercent, it is 200 + ceil(15 × 2) = 230; with
                // minusAppendValue it is 170.
                var sign = 1;
                if (minusAppendValue) sign = -1;
                if (appendPercent)
                    appendValue = value + sign * Mathf.CeilToInt(PlayerPrefsExt.GetIntSecure(appendKey, 0) * (value / 100f));
                else
                    appendValue = value + sign * PlayerPrefsExt.GetIntSecure(appendKey, 0);

                // The second bar is shown only when the append amount actually changes the value.
                if (appendValue == value)
                {
                    if (progressAppendSprite) progressAppendSprite.enabled = false;
                }
                else
                {
                    if (progressAppendSprite) progressAppendSprite.enabled = true;
                }
            }
            // The raw append amount can serve as the maximum; a non-empty maxValueKey overrides
            // it.
            if (updateMaxValueFromAppend)
            {
                this.maxValue = PlayerPrefsExt.GetIntSecure(appendKey, 0);
            }
            if (!string.IsNullOrEmpty(maxValueKey))
                this.maxValue = PlayerPrefsExt.GetIntSecure(maxValueKey, 0);
            if (this.maxValue > 0)
            {
                // For example, maxValue 100 turns 250 into 50. The label text is built after this,
                // so it also shows the wrapped value.
                value %= this.maxValue;
                if (!string.IsNullOrEmpty(appendKey)) appendValue %= this.maxValue;
            }
            newValue = this.value + string.Empty;
		}
		if ( this.valuesType == ValuesType.String )
		{
			newValue = PlayerPrefsExt.GetString ( this.key, string.Empty ) ;
		}
		if ( this.valuesType == ValuesType.Time )
		{
			newValue = Misc.formatTime ( PlayerPrefsExt.GetFloat ( this.key, 0 ) ) ;
		}
		if ( this.valuesType == ValuesType.DateTime )
		{
			newValue = Misc.formatDateTime ( PlayerPrefsExt.GetFloat ( this.key, 0 ) ) ;
		}
		var  newAppendValue = string.Empty ;
		if ( !string.IsNullOrEmpty ( this.appendKey ) )
		{
			// The appended text shows the raw stored amount, not the computed appendValue.
			newAppendValue = string.Empty + PlayerPrefsExt.GetIntSecure ( this.appendKey, 0 ) + string.Empty ;
		}
		// && binds tighter than ||, so append changes count only when an appendKey is set. Without
		// updateAlways, an unchanged read never reaches replace.
		if ( this.updateAlways || newValue != this.curValue || !string.IsNullOrEmpty ( this.appendKey ) && newAppendValue != this.curAppendValue )
		{
			this.forceChange = true ;
			this.curValue = newValue ;
			this.curAppendValue = newAppendValue ;
			this.replace ( ) ;
		}
	}
	
	void update ( string txt )
	{
		// Without a UILabel on this object, nothing is written and no bar animation starts.
		if ( ( bool ) this.label )
		{
			this.label.text = txt ;
			if ( this.maxValue > 0 && ( bool ) this.progressSprite )
			{
				// A running animation keeps its target unless forceChange is set. A restart starts
				// from the bar's current x scale.
				if ( !this.progressMoving || this.forceChange )
				{
					this.progressTimer = 0 ;
					this.progressMoving = true ;
					this.progressFrom = this.progressSprite.transform.localScale.x ;
					// Integer division happens before the float cast. Value 50, progressMax 200
					// and maxValue 100 give 100, but 1 × 3 / 2 truncates to 1.
					this.progressTo = (float) ( this.value * this.progressMax / this.maxValue ) ;
				}
			}
			if ( this.maxValue > 0 && ( bool ) this.progressAppendSprite )
			{
				if ( !this.appendProgressMoving || this.forceChange )
				{
					this.appendProgressTimer = 0 ;
					this.appendProgressMoving = true ;
					this.appendProgressFrom = this.progressAppendSprite.transform.localScale.x ;
					this.appendProgressTo = (float) ( this.appendValue * this.progressMax / this.maxValue ) ;
				}
			}
			if ( this.forceChange )
			{
				this.forceChange = false ;
			}
		}
	}


	void  smoothScale ( )
	{
		float size ;
		Vector3 scale ;
		float appendSize ;
		Vector3 appendScale ;
		if ( this.progressMoving && ( bool ) this.progressSprite )
		{
			// The timer gains 0.05 per call, so a move takes about 20 calls. Mathf.Lerp clamps its
			// t, so the last step lands exactly on the target.
			this.progressTimer += 0.05F ;
			size = Mathf.Lerp ( this.progressFrom, this.progressTo, this.progressTimer ) ;
			scale = this.progressSprite.transform.localScale ;
			scale.x = size ;
			this.progressSprite.transform.localScale = scale ;
			if ( !( this.progressTimer < 1.0F ) )
			{
				this.progressMoving = false ;
			}
		}
		if ( this.appendProgressMoving && ( bool ) this.progressAppendSprite )
		{
			this.appendProgressTimer += 0.05F ;
			appendSize = Mathf.Lerp ( this.appendProgressFrom, this.appendProgressTo, this.appendProgressTimer ) ;
			appendScale = this.progressAppendSprite.transform.localScale ;
			appendScale.x = appendSize ;
			this.progressAppendSprite.transform.localScale = appendScale ;
			if ( !( this.appendProgressTimer < 1.0F ) )
			{
				this.appendProgressMoving = false ;
			}
		}
	}

	public override void Start()
	{
		this.init();
		// With a bridge present, the first fill is left to a later prefs update rather than done
		// here.
		if (this.uiBridge == null) OnPrefsUpdate();
	}

	void  init ( )
	{
		// The component lookups and the hideObject default run only once, however often check
		// calls this.
		if ( this.inited )
		{
			return  ;
		}
		this.uiBridge = this.GetComponent ( typeof(UILabelFromPrefsBridge) ) as UILabelFromPrefsBridge ;
		this.label = this.GetComponent ( typeof(UILabel) ) as UILabel ;
		// An empty hideObject list falls back to this object alone.
		if ( this.hideObject.Length == 0 )
		{
			this.hideObject = new GameObject [ 1 ] ;
			this.hideObject [ 0 ] = gameObject ;
		}
		// Requires this object to have a grandparent transform; the UITable found there is
		// repositioned when content is hidden.
		this.uiTableToRefresh = transform.parent.parent.GetComponent ( typeof(UITable) ) as UITable ;
		this.inited = true ;
	}

	/// <summary>
	/// Zero, an empty string or a 0 float counts as empty; any other type reports empty.
	/// </summary>
	bool  isEmpty ( )
	{
		if ( this.valuesType == ValuesType.Int )
		{
			return PlayerPrefsExt.GetIntSecure ( this.key, 0 ) == 0 ;
		}
		if ( this.valuesType == ValuesType.String )
		{
			return PlayerPrefsExt.GetString ( this.key, string.Empty ) == string.Empty ;
		}
		if ( this.valuesType == ValuesType.Time || this.valuesType == ValuesType.DateTime )
		{
			return PlayerPrefsExt.GetFloat ( this.key, 0 ) == 0 ;
		}
		return true ;
	}
	
	void  hideShow ( )
	{
		GameObject target = null ;
		UIWidget widget = null ;
		StorageBoolean storage = null ;
		// Hiding disables every UIWidget under each target rather than deactivating the objects,
		// and clears a StorageBoolean if one is present. Showing reverses both steps. Only hiding
		// repositions the table.
		if ( this.isEmpty ( ) && this.hideOnZero )
		{
            var targets = hideObject.GetEnumerator();
            while (targets.MoveNext())
			{
				var  item = targets.Current ;
				if ( !( item is GameObject ) )
				{
					item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(GameObject));
				}
				target = (GameObject) item ;
				if (target != null)
				{
					var widgets = target.GetComponentsInChildren(typeof(UIWidget)).GetEnumerator();
                    while(widgets.MoveNext()) {
						var  widgetItem = widgets.Current ;
						if ( !( widgetItem is UIWidget ) )
						{
							widgetItem = Boo.Lang.Runtime.RuntimeServices.Coerce(widgetItem, typeof(UIWidget));
						}
						widget = (UIWidget) widgetItem ;
						widget.enabled = false ;
					}
					storage = target.GetComponent ( typeof(StorageBoolean) ) as StorageBoolean ;
					if ( ( bool ) storage ) 
					{
						storage.value = false ;
					}
				}
			}
			this.hided = true ;
			if ( ( bool ) this.uiTableToRefresh )
			{
				uiTableToRefresh.Reposition ( ) ;
			}
		}
		else
		{
			var shownTargets = hideObject.GetEnumerator();
            while (shownTargets.MoveNext())
			{
				var  shownItem = shownTargets.Current ;
				if ( !( shownItem is GameObject ) )
				{
					shownItem = Boo.Lang.Runtime.RuntimeServices.Coerce(shownItem, typeof(GameObject));
				}
				target = (GameObject) shownItem ;
				if (target != null)
				{
					var shownWidgets = target.GetComponentsInChildren(typeof(UIWidget)).GetEnumerator();
                    while(shownWidgets.MoveNext()) {
						var  widgetItem = shownWidgets.Current ;
						if ( !( widgetItem is UIWidget ) )
						{
							widgetItem = Boo.Lang.Runtime.RuntimeServices.Coerce(widgetItem, typeof(UIWidget));
						}
						widget = (UIWidget) widgetItem ;
						widget.enabled = true ;
					}
					storage = target.GetComponent ( typeof(StorageBoolean) ) as StorageBoolean ;
					if ( storage != null ) storage.value = true;
				}
			}
			this.hided = false ;
		}
		if ( !string.IsNullOrEmpty ( this.appendKey ) )
		{
			// The append part is hidden independently; replace drops it while appendHided is set.
			if ( PlayerPrefsExt.GetIntSecure ( this.appendKey, 0 )  ==  0 && this.hideAppendOnZero )
			{
				this.appendHided = true ;
				if ( ( bool ) this.uiTableToRefresh )
				{
					uiTableToRefresh.Reposition ( ) ;
				}
			}
			else
			{
				this.appendHided = false ;
			}
		}
	}

	protected override void OnPrefsUpdate()
	{
		// Disabled or inactive labels skip updates unless updateAlways is set.
		if (this.enabled == false && this.updateAlways == false)
		{
			return;
		}
		if (this.gameObject.activeInHierarchy == false && this.updateAlways == false)
		{
			return;
		}
		this.check();
	}

	void  check ( )
	{
		this.init ( ) ;
		// hideShow runs first so that hided and appendHided are current before checkValue and
		// replace read them.
		this.hideShow ( ) ;
		if ( !this.hided )
		{
			this.checkValue ( ) ;
		}
	}
	
	public override  void  UpdateHalf ( )
	{
		if ( !this.hided )
		{
			this.smoothScale ( ) ;
		}
		if ( this.updateEveryFrame )
		{
			this.check ( ) ;
		}
	}
}
