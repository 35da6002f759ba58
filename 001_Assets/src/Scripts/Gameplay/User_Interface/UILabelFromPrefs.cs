using System;
using System.Text;
using UnityEngine;

[System.Serializable]
public class UILabelFromPrefs : UIPrefs
{
	[System.Serializable]
	public enum ValuesType
	{
		Int,
		String,
		Time,
		DateTime,
	}

    public string text;
    public string key;
    public string appendText;
    public string appendKey;
    public bool appendPercent;
    public bool minusAppendValue;
    public bool hideOnZero;
    public GameObject[] hideObject;
    public bool hideAppendOnZero;
    public UISlicedSprite progressSprite;
    public UISlicedSprite progressAppendSprite;
    public int progressMax;
    public string maxValueKey;
    public int maxValue;
    public bool updateMaxValueFromAppend;
    public ValuesType valuesType;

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
	float timer1;
	float timer2;
	bool forceChange;
	
	bool progressDo1;
	bool progressDo2;
	float progress1From;
	float progress1To;
	float progress2From;
	float progress2To;
	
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

    System.Collections.IEnumerator replaceYield()
    {
        yield return null;
        replace();
    }

	void replace ( )
	{
		var isTrue = true ;
		UILabelFromPrefs self = this ;
		if ( !( this.uiBridge == null ) )
		{
			if ( this.uiBridge.bridgePlace == UILabelFromPrefsBridge.BridgePlace.Append )
			{
				this.appendText = (string) this.uiBridge.text;
				if ( string.IsNullOrEmpty ( this.appendText ) )
				{
                    StartCoroutine(self.replaceYield());
                    return;
				}
			}
			else
			{
				this.text = (string) this.uiBridge.text;
				if ( string.IsNullOrEmpty ( this.text ) )
				{
                    StartCoroutine(self.replaceYield());
                    return;
				}
			}
		}
		string mainPart = (string) this.text ;
		mainPart = mainPart.Replace ( "##", string.Empty + this.curValue ) ;
		string appendPart = (string) this.appendText ;
		appendPart = appendPart.Replace ( "##", string.Empty + this.curAppendValue ) ;
		if ( this.appendHided  ==  isTrue )
		{
			appendPart = string.Empty ;
		}
		self.update ( string.Empty + mainPart + string.Empty + appendPart ) ;
	}

	void checkValue()
	{
		var isTrue = true ;
		UILabelFromPrefs self = this ;
		string newValue = null ;
        if (valuesType == ValuesType.Int)
        {
            value = PlayerPrefsExt.GetIntSecure(key, 0);
            if (!string.IsNullOrEmpty(appendKey))
            {
                var sign = 1;
                if (minusAppendValue == isTrue) sign = -1;
                if (appendPercent == isTrue)
                    appendValue = value + sign * Mathf.CeilToInt(PlayerPrefsExt.GetIntSecure(appendKey, 0) * (value / 100f));
                else
                    appendValue = value + sign * PlayerPrefsExt.GetIntSecure(appendKey, 0);

                if (appendValue == value)
                {
                    if (progressAppendSprite) progressAppendSprite.enabled = false;
                }
                else
                {
                    if (progressAppendSprite) progressAppendSprite.enabled = true;
                }
            }
            if (updateMaxValueFromAppend == isTrue)
            {
                this.maxValue = PlayerPrefsExt.GetIntSecure(appendKey, 0);
            }
            if (!string.IsNullOrEmpty(maxValueKey))
                this.maxValue = PlayerPrefsExt.GetIntSecure(maxValueKey, 0);
            if (this.maxValue > 0)
            {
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
			newAppendValue = string.Empty + PlayerPrefsExt.GetIntSecure ( this.appendKey, 0 ) + string.Empty ;
		}
		if ( this.updateAlways  ==  isTrue || newValue != this.curValue || !string.IsNullOrEmpty ( this.appendKey ) && newAppendValue != this.curAppendValue )
		{
			this.forceChange = isTrue ;
			this.curValue = newValue ;
			this.curAppendValue = newAppendValue ;
			self.replace ( ) ;
		}
	}
	
	void update ( string txt )
	{
		var isTrue = true ;
		if ( ( bool ) this.label )
		{
			this.label.text = txt ;
			if ( this.maxValue > 0 && ( bool ) this.progressSprite )
			{
				if ( this.progressDo1  !=  isTrue || this.forceChange == isTrue )
				{
					this.timer1 = 0 ;
					this.progressDo1 = isTrue ;
					this.progress1From = (float) this.progressSprite.transform.localScale.x ;
					this.progress1To = (float) ( this.value * this.progressMax / this.maxValue ) ;
				}
			}
			if ( this.maxValue > 0 && ( bool ) this.progressAppendSprite )
			{
				if ( this.progressDo2  !=  isTrue || this.forceChange == isTrue )
				{
					this.timer2 = 0 ;
					this.progressDo2 = isTrue ;
					this.progress2From = (float) this.progressAppendSprite.transform.localScale.x ;
					this.progress2To = (float) ( this.appendValue * this.progressMax / this.maxValue ) ;
				}
			}
			if ( this.forceChange  ==  isTrue )
			{
				this.forceChange = false ;
			}
		}
	}


	void  smoothScale ( )
	{
		var  isTrue = true ;
		float size1 ;
		Vector3 scale1 ;
		float size2 ;
		Vector3 scale2 ;
		if ( this.progressDo1  ==  isTrue && ( bool ) this.progressSprite )
		{
			this.timer1 += 0.05F ;
			size1 = (float) Mathf.Lerp ( this.progress1From, this.progress1To, this.timer1 ) ;
			scale1 = this.progressSprite.transform.localScale ;
			scale1.x = size1 ;
			this.progressSprite.transform.localScale = scale1 ;
			if ( !( this.timer1 < 1.0F ) )
			{
				this.progressDo1 = false ;
			}
		}
		if ( this.progressDo2  ==  isTrue && ( bool ) this.progressAppendSprite )
		{
			this.timer2 += 0.05F ;
			size2 = (float) Mathf.Lerp ( this.progress2From, this.progress2To, this.timer2 ) ;
			scale2 = this.progressAppendSprite.transform.localScale ;
			scale2.x = size2 ;
			this.progressAppendSprite.transform.localScale = scale2 ;
			if ( !( this.timer2 < 1.0F ) )
			{
				this.progressDo2 = false ;
			}
		}
	}

	public override void Start()
	{
		UILabelFromPrefs self = this;
		self.init();
		if (this.uiBridge == null) OnPrefsUpdate();
	}

	void  init ( )
	{
		var  isTrue = true ;
		if ( this.inited  ==  isTrue )
		{
			return  ;
		}
		this.uiBridge = (UILabelFromPrefsBridge) this.GetComponent ( typeof(UILabelFromPrefsBridge) ) as UILabelFromPrefsBridge ;
		this.label = (UILabel) this.GetComponent ( typeof(UILabel) ) as UILabel ;
		if ( ( ( System.Array ) this.hideObject ).Length == 0 )
		{
			this.hideObject = new GameObject [ 1 ] ;
			this.hideObject [ 0 ] = gameObject ;
		}
		this.uiTableToRefresh = (UITable) transform.parent.parent.GetComponent ( typeof(UITable) ) as UITable ;
		this.inited = isTrue ;
	}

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
		var  isTrue = true ;
		UILabelFromPrefs self = this ;
		GameObject target = null ;
		UIWidget widget = null ;
		StorageBoolean storage = null ;
		if ( self.isEmpty ( )  ==  isTrue && this.hideOnZero  ==  isTrue )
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
					storage = (StorageBoolean) target.GetComponent ( typeof(StorageBoolean) ) as StorageBoolean ;
					if ( ( bool ) storage ) 
					{
						storage.value = false ;
					}
				}
			}
			this.hided = isTrue ;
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
					storage = (StorageBoolean) target.GetComponent ( typeof(StorageBoolean) ) as StorageBoolean ;
					if ( storage != null ) storage.value = true;
				}
			}
			this.hided = false ;
		}
		if ( !string.IsNullOrEmpty ( this.appendKey ) )
		{
			if ( PlayerPrefsExt.GetIntSecure ( this.appendKey, 0 )  ==  0 && this.hideAppendOnZero  ==  isTrue )
			{
				this.appendHided = isTrue ;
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
		UILabelFromPrefs self = this;
		if (this.enabled == false && this.updateAlways == false)
		{
			return;
		}
		if (this.gameObject.activeInHierarchy == false && this.updateAlways == false)
		{
			return;
		}
		self.check();
	}

	void  check ( )
	{
		var  isTrue = true ;
		UILabelFromPrefs self = this ;
		self.init ( ) ;
		self.hideShow ( ) ;
		if ( this.hided  !=  isTrue )
		{
			self.checkValue ( ) ;
		}
	}
	
	public override  void  UpdateHalf ( )
	{
		var  isTrue = true ;
		UILabelFromPrefs self = this ;
		if ( this.hided  !=  isTrue )
		{
			self.smoothScale ( ) ;
		}
		if ( this.updateEveryFrame  ==  isTrue )
		{
			self.check ( ) ;
		}
	}
}
