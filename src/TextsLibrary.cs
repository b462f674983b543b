/// <summary>
/// The translated texts of the older IMGUI screens (Chinese version): a text is looked up under
/// itself in the loaded localization, and stays as it is where none is loaded.
/// </summary>
public class TextsLibrary
{
	public static string LocalizeText(string _text)
	{
		if (string.IsNullOrEmpty(_text))
			return _text;
		return Localization.Get(_text);
	}
}
