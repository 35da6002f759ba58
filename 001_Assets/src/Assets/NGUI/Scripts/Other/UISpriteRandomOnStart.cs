/*
 * Picks a random sprite name once in Start: spriteBase followed by a number from startValue to
 * endValue inclusive, since the integer Random.Range excludes its upper bound. For example, "star"
 * with 1 and 3 gives star1, star2 or star3.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class UISpriteRandomOnStart : MonoBehaviourExt
{
    public string spriteBase;
    public int startValue;
    public int endValue;
    public UISpriteRandomOnStart()
    {
        this.spriteBase = string.Empty;
    }
	
    public override void Start()
    {

        ((UISprite)base.GetComponent(typeof(UISprite)))
            .spriteName = RuntimeServices.op_Addition(this.spriteBase, UnityEngine.Random.Range(this.startValue, this.endValue + 1));
    }
}
