// Stand-in for NGUI's UIFilledSprite: a UISprite drawn filled up to fillAmount (no drawing here).
public class UIFilledSprite : UISprite
{
}
