// NGUI stand-in: UISlicedSprite, a sprite drawn as nine slices; here it only reports its kind.
public class UISlicedSprite : UISprite
{
	public override Type type
	{
		get { return Type.Sliced; }
		set { }
	}
}
