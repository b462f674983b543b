// Stand-ins for NGUI's widgets: UIWidget (color, alpha), UILabel (text), UISprite (atlas,
// spriteName), UITexture (mainTexture) and the UIAtlas a sprite is drawn from. They hold the values
// set on them and draw nothing.
using UnityEngine;

public partial class UIWidget : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f, 1f);

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public partial class UILabel : UIWidget
{
	public string text = "";
}

public partial class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

public partial class UITexture : UIWidget
{
	public Texture mainTexture;
}

public partial class UIAtlas : MonoBehaviour
{
}
