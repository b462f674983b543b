/*
 * Wraps Unity's immediate-mode GUI calls so that controls get localized text and style offsets
 * when globals.s_chinese_version is set, and so that buttons can be driven from keys when HasKeys
 * is true. Keyboard focus works one OnGUI pass at a time. BeginKeys resets a button counter, and
 * each instance Button call takes the next index and uses a "_focused" style when that index is
 * the focus. EndKeys then moves the focus with the arrow or WASD keys and clamps it to the buttons
 * counted. Every key read checks a static lock that LockKeys holds for two frames, so after one
 * accepted press the other reads in any instance return false. Static helpers also load GUI
 * textures through a chain of folder fallbacks, draw a software cursor and keep screen aspect
 * values.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GUIMy : MonoBehaviour
{
    /// <summary>
    /// True on standalone builds or when the globals flag tested first is set; every key-driven
    /// path below is gated on it.
    /// </summary>
    public static bool HasKeys()
    {
        return globals.s_sony_xperia || PlatformUtils.IsStandalone();
    }

    /// <summary>
    /// s_locked is static and is cleared only at the end of LockKeys, so a coroutine stopped early
    /// with its object leaves it set; a waking instance clears it.
    /// </summary>
    public virtual void Awake()
    {
        s_locked = false;
    }

    public virtual bool Button(Rect _rect, string _text)
    {
        return Button(_rect, _text, "button");
    }

    public virtual bool Button(Rect _rect, string _text, string style_name)
    {
        bool result = false;
        // The check uses the index this button is about to take, so the focused look goes to the
        // button that m_focus_ix names after the previous EndKeys.
        if (HasKeys() && GUI.enabled && m_button_ix == m_focus_ix)
            style_name = RuntimeServices.op_Addition(style_name, "_focused");
        // Copies the skin style looked up by name, so the offset changes below touch only this
        // copy.
        GUIStyle style = new GUIStyle((GUIStyle)style_name);
        if (globals.s_chinese_version)
        {
            _text = TextsLibrary.LocalizeText(_text);
            // Odd-length localized text is shifted 16 px left: a 3-character label gets
            // contentOffset.x -16, while a 4-character one keeps its x.
            if (Extensions.get_length(_text) % 2 != 0)
            {
                style.contentOffset = new Vector2(-16f, style.contentOffset.y);
            }
            // In landscape, a style whose name contains "_small" is moved 4 px down.
            if (PlatformUtils.IsLandscape() && style.name.IndexOf("_small") != -1)
            {
                style.contentOffset = new Vector2(style.contentOffset.x, 4f);
            }
        }
        if (HasKeys() && GUI.enabled)
        {
            // Read before a click can move the focus, so the accept key only fires the button that
            // was focused when this call was reached.
            bool was_focused = m_button_ix == m_focus_ix;
            result = GUI.Button(_rect, _text, style);
            if (result)
                m_focus_ix = m_button_ix;
            else
            {
                // A focused button also fires on the accept key, which starts the lock, so later
                // buttons in this frame see no press.
                result = was_focused && GetAcceptKeyDown();
            }
            // Only buttons drawn with keys on and GUI enabled are counted, so disabled buttons
            // fall outside the range that EndKeys clamps to.
            m_button_ix++;
        }
        else
            result = GUI.Button(_rect, _text, style);
        if (globals.s_chinese_version)
        {
            style.contentOffset = new Vector2(0f, style.contentOffset.y);
            style.contentOffset = new Vector2(style.contentOffset.x, 0f);
        }
        return result;
    }

    /// <summary>
    /// Here the caller chooses the focus: there is no counter and no key read, only the "_focused"
    /// style while GUI is enabled, plus the same text handling as the instance overload.
    /// </summary>
    public static bool Button(Rect _rect, string _text, string style_name, bool _focused)
    {
        bool result = false;
        if (GUI.enabled)
        {
            if (_focused)
                style_name = RuntimeServices.op_Addition(style_name, "_focused");
        }
        GUIStyle style = new GUIStyle((GUIStyle)style_name);
        if (globals.s_chinese_version)
        {
            _text = TextsLibrary.LocalizeText(_text);
            if (Extensions.get_length(_text) % 2 != 0)
            {
                style.contentOffset = new Vector2(-16f, style.contentOffset.y);
            }
            if (PlatformUtils.IsLandscape() && style.name.IndexOf("_small") != -1)
            {
                style.contentOffset = new Vector2(style.contentOffset.x, 4f);
            }
        }
        result = GUI.Button(_rect, _text, style);
        if (globals.s_chinese_version)
        {
            style.contentOffset = new Vector2(0f, style.contentOffset.y);
            style.contentOffset = new Vector2(style.contentOffset.x, 0f);
        }
        return result;
    }

    public virtual bool ButtonAccept(Rect _rect, string _text)
    {
        return ButtonAccept(_rect, _text, "button");
    }

    /// <summary>
    /// Unlike Button, this fires on the accept key whatever the focus, as long as GUI is enabled
    /// and no lock is held; without keys it is a plain button with no offsets.
    /// </summary>
    public virtual bool ButtonAccept(Rect _rect, string _text, string style_name)
    {
        if (globals.s_chinese_version)
            _text = TextsLibrary.LocalizeText(_text);
        if (HasKeys())
        {
            bool result = false;
            if (globals.s_sony_xperia)
            {
                // Only the icon style's normal background is used, drawn as the content image
                // beside the text; for Chinese, text of at most 3 characters gets the first offset
                // style and -16 px, and longer text gets the second style and -32 px.
                GUIStyle style = new GUIStyle((GUIStyle)(!globals.s_chinese_version ? "icon_zeus_accept" : Extensions.get_length(_text) <= 3 ? "icon_zeus_accept_offset" : "icon_zeus_accept_offset2"));
                GUIStyle gUIStyle2 = new GUIStyle((GUIStyle)style_name);
                if (globals.s_chinese_version)
                {
                    gUIStyle2.contentOffset = new Vector2(Extensions.get_length(_text) <= 3 ? -16f : -32f, gUIStyle2.contentOffset.y);

                    if (PlatformUtils.IsLandscape() && gUIStyle2.name.IndexOf("_small") != -1)
                    {
                        gUIStyle2.contentOffset = new Vector2(gUIStyle2.contentOffset.x, 4f);
                    }
                }
                result = GUI.Button(_rect, new GUIContent(_text, style.normal.background), gUIStyle2);
                if (globals.s_chinese_version)
                {
                    gUIStyle2.contentOffset = new Vector2(0f, gUIStyle2.contentOffset.y);
                    gUIStyle2.contentOffset = new Vector2(gUIStyle2.contentOffset.x, 0f);
                }
            }
            else
                result = GUI.Button(_rect, _text, new GUIStyle((GUIStyle)style_name));
            if (!result && GUI.enabled)
                result = GetAcceptKeyDown();
            return result;
        }
        return GUI.Button(_rect, _text, new GUIStyle((GUIStyle)style_name));
    }

    public virtual bool ButtonCancel(Rect _rect, string _text)
    {
        return ButtonCancel(_rect, _text, "button");
    }

    /// <summary>
    /// Same shape as ButtonAccept, but it reads the cancel keys and uses a fixed -14 px text shift
    /// for Chinese.
    /// </summary>
    public virtual bool ButtonCancel(Rect _rect, string _text, string style_name)
    {
        if (globals.s_chinese_version)
            _text = TextsLibrary.LocalizeText(_text);
        if (HasKeys())
        {
            bool result = false;
            if (globals.s_sony_xperia)
            {
                GUIStyle style = new GUIStyle((GUIStyle)style_name);
                if (globals.s_chinese_version)
                {
                    style.contentOffset = new Vector2(-14f, style.contentOffset.y);

                    if (PlatformUtils.IsLandscape() && style.name.IndexOf("_small") != -1)
                    {
                        style.contentOffset = new Vector2(style.contentOffset.x, 4f);
                    }
                }
                GUIStyle gUIStyle2 = new GUIStyle((GUIStyle)(!globals.s_chinese_version ? "icon_zeus_cancel" : "icon_zeus_cancel_offset"));
                result = GUI.Button(_rect, new GUIContent(_text, gUIStyle2.normal.background), style);
                if (globals.s_chinese_version)
                {
                    style.contentOffset = new Vector2(0f, style.contentOffset.y);
                    style.contentOffset = new Vector2(style.contentOffset.x, 0f);
                }
            }
            else
                result = GUI.Button(_rect, _text, new GUIStyle((GUIStyle)style_name));
            if (!result && GUI.enabled)
                result = GetCancelKeyDown();
            return result;
        }
        return GUI.Button(_rect, _text, new GUIStyle((GUIStyle)style_name));
    }

    /// <summary>
    /// Accept is joystick button 0, Return or Space; a hit starts LockKeys, so the next reads of
    /// any key through this class return false.
    /// </summary>
    public virtual bool GetAcceptKeyDown()
    {
        if (s_locked)
            return false;
        if (Input.GetKeyDown("joystick button 0") || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
        {
            StartCoroutine(LockKeys());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Cancel is joystick button 3 or Escape, behind the same shared lock.
    /// </summary>
    public virtual bool GetCancelKeyDown()
    {
        if (s_locked)
            return false;
        if (Input.GetKeyDown("joystick button 3") || Input.GetKeyDown(KeyCode.Escape))
        {
            StartCoroutine(LockKeys());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Any key code goes behind the same lock, so it also blocks the accept and cancel reads once
    /// it returns true.
    /// </summary>
    public virtual bool GetKeyDown(KeyCode _key_code)
    {
        if (s_locked)
            return false;
        if (Input.GetKeyDown(_key_code))
        {
            StartCoroutine(LockKeys());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Call this before the pass's buttons so that indices start at 0; m_focus_ix is kept from pass
    /// to pass.
    /// </summary>
    public virtual void BeginKeys()
    {
        m_button_ix = 0;
    }

    /// <summary>
    /// Call this after the pass's buttons, when m_button_ix holds how many keyed buttons were
    /// drawn.
    /// </summary>
    public virtual void EndKeys()
    {
        if (s_locked)
            return;
        if (!HasKeys())
            return;
        // Vertical menus use Up/Down and horizontal ones Left/Right; standalone builds also take
        // W/S or A/D.
        if (Input.GetKeyDown(!m_is_horizontal ? KeyCode.UpArrow : KeyCode.LeftArrow) || PlatformUtils.IsStandalone() && Input.GetKeyDown(!m_is_horizontal ? KeyCode.W : KeyCode.A))
        {
            m_focus_ix--;
            StartCoroutine(LockKeys());
        }
        else if (Input.GetKeyDown(!m_is_horizontal ? KeyCode.DownArrow : KeyCode.RightArrow) || PlatformUtils.IsStandalone() && Input.GetKeyDown(!m_is_horizontal ? KeyCode.S : KeyCode.D))
        {
            m_focus_ix++;
            StartCoroutine(LockKeys());
        }
        // With 3 buttons and focus 2, Down gives 3, which clamps back to 2; Up at 0 gives -1,
        // which clamps to 0.
        m_focus_ix = Mathf.Clamp(m_focus_ix, 0, m_button_ix - 1);
    }

    /// <summary>
    /// No range check is done here; the value is clamped by the next EndKeys.
    /// </summary>
    public virtual void InitFocus(int _focus_ix)
    {
        m_focus_ix = _focus_ix;
    }

    /// <summary>
    /// Each yield null resumes one frame later, so the lock holds for the rest of this frame and
    /// the next, and then clears.
    /// </summary>
    private IEnumerator LockKeys()
    {
        s_locked = true;
        yield return null;
        yield return null;
        s_locked = false;
    }

    public virtual void SetHorizontal(bool _horizontal)
    {
        m_is_horizontal = _horizontal;
    }

    /// <summary>
    /// Newlines become spaces before the lookup, so "New\nGame" is looked up as "New Game".
    /// </summary>
    public static void Label(Rect _rect, string _text)
    {
        if (globals.s_chinese_version)
        {
            _text = _text.Replace("\n", " ");
            _text = TextsLibrary.LocalizeText(_text);
        }
        GUI.Label(_rect, _text);
    }

    public static void Label(Rect _rect, string _text, GUIStyle _gui_style)
    {
        if (globals.s_chinese_version)
        {
            _text = _text.Replace("\n", " ");
            _text = TextsLibrary.LocalizeText(_text);
        }
        GUI.Label(_rect, _text, _gui_style);
    }

    public static void Box(Rect _rect, string _text, GUIStyle _gui_style)
    {
        if (globals.s_chinese_version)
            _text = TextsLibrary.LocalizeText(_text);
        GUI.Box(_rect, _text, _gui_style);
    }

    /// <summary>
    /// Draws four 5 px edge strips; for a 100x50 rect at (10,20), the left strip covers x 10–15,
    /// the right x 105–110, the top y 20–25 and the bottom y 65–70, with top and bottom across the
    /// full width.
    /// </summary>
    public static void Rectangle(Rect _rect)
    {
        Rect rect = _rect;
        rect.xMax = _rect.xMin + 5;
        GUI.Box(rect, string.Empty, new GUIStyle((GUIStyle)"rect_left"));
        rect.xMin = _rect.xMax - 5;
        rect.xMax = _rect.xMax;
        GUI.Box(rect, string.Empty, new GUIStyle((GUIStyle)"rect_right"));
        rect.xMin = _rect.xMin;
        rect.yMax = _rect.yMin + 5;
        GUI.Box(rect, string.Empty, new GUIStyle((GUIStyle)"rect_top"));
        rect.yMin = _rect.yMax - 5;
        rect.yMax = _rect.yMax;
        GUI.Box(rect, string.Empty, new GUIStyle((GUIStyle)"rect_bottom"));
    }

    /// <summary>
    /// Tints the white box with GUI.color and then restores the previous color, so later controls
    /// are unaffected.
    /// </summary>
    public static void BoxColored(Rect _rect, Color _color)
    {
        Color color = GUI.color;
        GUI.color = _color;
        GUI.Box(_rect, string.Empty, new GUIStyle((GUIStyle)"box_white"));
        GUI.color = color;
    }

    /// <summary>
    /// A keyless button with no odd-length shift; it joins lines as Label does and applies only the
    /// landscape "_small" 4 px drop.
    /// </summary>
    public static bool ButtonStatic(Rect _rect, string _text, string style_name)
    {
        GUIStyle style = new GUIStyle((GUIStyle)style_name);
        bool result;
        if (globals.s_chinese_version)
        {
            _text = _text.Replace("\n", " ");
            _text = TextsLibrary.LocalizeText(_text);
            if (PlatformUtils.IsLandscape() && style.name.IndexOf("_small") != -1)
            {
                style.contentOffset = new Vector2(style.contentOffset.x, 4f);
            }
        }
        result = GUI.Button(_rect, _text, style);
        if (globals.s_chinese_version)
        {
            style.contentOffset = new Vector2(style.contentOffset.x, 0f);
        }
        return result;
    }

    /// <summary>
    /// Tries the most specific folder first; for a landscape standalone English build and "logo",
    /// the order is _GuiMac/_ENG/logo, _GuiMac/logo, _GuiWide/_ENG/logo, _GuiWide/logo, then
    /// _Gui/logo. Portrait builds only try _Gui, and null is returned when nothing loads.
    /// </summary>
    public static Texture LoadGUITexture(string _texture_name)
    {
        Texture texture = null;
        if (PlatformUtils.IsLandscape())
        {
            string text = !globals.s_chinese_version ? "_ENG/" : "_CHN/";
            if (PlatformUtils.IsStandalone())
            {
                texture = LoadTextureFromResources(RuntimeServices.op_Addition(RuntimeServices.op_Addition("_GuiMac/", text), _texture_name));
                if (!texture)
                    texture = LoadTextureFromResources(RuntimeServices.op_Addition("_GuiMac/", _texture_name));
            }
            else if (globals.s_sony_xperia)
            {
                texture = LoadTextureFromResources(RuntimeServices.op_Addition(RuntimeServices.op_Addition("_GuiXperiaPlay/", text), _texture_name));
                if (!texture)
                    texture = LoadTextureFromResources(RuntimeServices.op_Addition("_GuiXperiaPlay/", _texture_name));
            }
            if (!texture)
                texture = LoadTextureFromResources(RuntimeServices.op_Addition(RuntimeServices.op_Addition("_GuiWide/", text), _texture_name));
            if (!texture)
                texture = LoadTextureFromResources(RuntimeServices.op_Addition("_GuiWide/", _texture_name));
        }
        if (!texture)
            texture = LoadTextureFromResources(RuntimeServices.op_Addition("_Gui/", _texture_name));
        return texture;
    }

    /// <summary>
    /// Falls back to a text asset named path + ".jpg" whose bytes hold encoded image data; returns
    /// null if neither asset loads.
    /// </summary>
    public static Texture2D LoadTextureFromResources(string _path)
    {
        Texture2D texture2D = null;
        TextAsset textAsset = null;
        texture2D = (Texture2D)Resources.Load(_path, typeof(Texture2D));
        if (!texture2D)
        {
            textAsset = (TextAsset)Resources.Load(RuntimeServices.op_Addition(_path, ".jpg"), typeof(TextAsset));
            if (textAsset)
            {
                // LoadImage resizes the texture to the decoded image, so the 1x1 size is only a
                // placeholder.
                texture2D = new Texture2D(1, 1, TextureFormat.RGB24, false);
                texture2D.LoadImage(textAsset.bytes);
            }
        }
        return texture2D;
    }

    /// <summary>
    /// Draws nothing unless ShowCursor ran, which happens only on standalone builds.
    /// </summary>
    public static void RenderCursor()
    {
        if (!s_cursor_visible)
            return;
        if (!s_cursor_texture)
        {
            GUIStyle style = new GUIStyle((GUIStyle)"icon_cursor");
            // The texture comes from the "icon_cursor" style once and is cached in the static
            // field for later calls.
            s_cursor_texture = style == null ? null : style.normal.background;
        }
        if (s_cursor_texture)
        {
            Rect rect = PlatformUtils.GuiRect(0f, 0f, 24f, 24f);
            
            // The icon's top-left corner sits at the pointer.
            rect.x =
                Input.mousePosition.x;

            
            // Input.mousePosition counts y from the bottom while GUI counts it from the top, so y
            // is flipped: on a 768 px screen, a mouse y of 700 gives 68.
            rect.y =
                Screen.height - Input.mousePosition.y;

            GUI.DrawTexture(rect, s_cursor_texture);
        }
    }

    public static void ShowCursor()
    {
        if (PlatformUtils.IsStandalone())
            s_cursor_visible = true;
    }

    public static void HideCursor()
    {
        if (PlatformUtils.IsStandalone())
            s_cursor_visible = false;
    }

    public static void HideSystemCursor()
    {
        if (PlatformUtils.IsStandalone())
        {
            Screen.showCursor = false;
        }
    }

    public static void UpdateByScreenResolution()
    {
        // For 1024x768 the ratio is 1.3333 and the wide scale is 0.75; 1920x1080 gives 16:9 and a
        // scale of 1.
        s_aspect_ratio = 1f * (float)PlatformUtils.GetScreenWidth() / (float)PlatformUtils.GetScreenHeight();
        s_wide_scale = s_aspect_ratio / 1.77777779f;
    }

    public virtual void Main()
    {
    }

    /// <summary>
    /// Ratio of the screen aspect to 16:9; stays 1 until UpdateByScreenResolution runs.
    /// </summary>
    [NonSerialized]
    public static float s_wide_scale = 1f;

    [NonSerialized]
    public static float s_aspect_ratio = 1.77777779f;

    /// <summary>
    /// Index of the focused keyed button; it persists across passes and is clamped by EndKeys.
    /// </summary>
    private int m_focus_ix;

    /// <summary>
    /// Counts the keyed buttons drawn since BeginKeys.
    /// </summary>
    private int m_button_ix;

    private bool m_is_horizontal;

    /// <summary>
    /// Shared by every instance; while set, all key reads through this class return false.
    /// </summary>
    [NonSerialized]
    public static bool s_locked;

    [NonSerialized]
    private static Texture s_cursor_texture;

    [NonSerialized]
    private static bool s_cursor_visible;
}
