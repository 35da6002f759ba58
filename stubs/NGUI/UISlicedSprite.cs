// Stand-in for NGUI's UISlicedSprite: a UISprite drawn nine-sliced (no drawing here).
public class UISlicedSprite : UISprite
{
}
