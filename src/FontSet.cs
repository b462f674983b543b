/*
 * Picks the font set that best fits the current GUI width and puts it into a skin. The chosen set
 * becomes the skin's default font, and custom styles that use fonts from any other set are
 * remapped to the matching fonts of the chosen set. Button-like styles then get that set's
 * overflow margins. The fonts array needs at least one entry.
 */
using UnityEngine;

[System.Serializable]
public class FontInfo
{
    public string description = string.Empty;
    public Font font_normal = null;
    public Font font_small = null;
    public Font font_2nd_normal = null;
    public Font font_2nd_small = null;
    public int gui_optimal_size_x; // set, how large the menu must be, so that you don't have to scale texts
    public int button_overflow = 4;
}

[System.Serializable]
public class FontSet : MonoBehaviour
{
    public FontInfo[] fonts = null;

    public virtual void SetGuiFonts(GUISkin _skin)
    {
        int i = 0;

        int cur_font_id = 0;

        // find smallest font optimal
        i = 1;
        // The first pass picks the set with the smallest optimal width. It is the fallback when no
        // set fits.
        while (i < fonts.Length)
        {
            if (fonts[i].gui_optimal_size_x < fonts[cur_font_id].gui_optimal_size_x)
                cur_font_id = i;
            i++;
        }

        // find best fitting resolution
        i = 0;
        // The second pass only moves to a set that fits within the maximum GUI width and is wider
        // than the current choice, so it ends on the widest set that fits. For example, with
        // widths 800, 480 and 1024 and a maximum of 900, the first pass picks 480, and this pass
        // moves to 800 and skips 1024.
        while (i < fonts.Length)
        {
            if (PlatformUtils.GetGuiMaxSizeX() >= fonts[i].gui_optimal_size_x && fonts[i].gui_optimal_size_x > fonts[cur_font_id].gui_optimal_size_x)
                cur_font_id = i;
            i++;
        }

        _skin.font = fonts[cur_font_id].font_normal;

        for (i = 0; i < fonts.Length; i ++)
        {
            if (i == cur_font_id)
                continue;

            for (int j = 0; j < _skin.customStyles.Length; j ++)
            {
                // The order of the checks matters: when a style's font matches more than one slot
                // of a set, the first matching slot decides which font replaces it. Styles that
                // already use the chosen set are not touched.
                if (_skin.customStyles[j].font == fonts[i].font_normal)
                    _skin.customStyles[j].font = fonts[cur_font_id].font_normal;
                else if (_skin.customStyles[j].font == fonts[i].font_small)
                    _skin.customStyles[j].font = fonts[cur_font_id].font_small;
                else if (_skin.customStyles[j].font == fonts[i].font_2nd_small)
                    _skin.customStyles[j].font = fonts[cur_font_id].font_2nd_small;
                else if (_skin.customStyles[j].font == fonts[i].font_2nd_normal)
                    _skin.customStyles[j].font = fonts[cur_font_id].font_2nd_normal;
            }
        }

        // set up button overflow
        GUIStyle button_style = _skin.GetStyle("button");
        {
            // The overflow is cast back to int; the same margin is applied on all four sides.
            float _over = fonts[cur_font_id].button_overflow;
            button_style.overflow.left = (int)_over;
            button_style.overflow.right = (int)_over;
            button_style.overflow.top = (int)_over;
            button_style.overflow.bottom = (int)_over;
        }
        
        button_style = _skin.GetStyle("horizontalslider");
        // The slider gets twice the margin, on top and bottom only.
        button_style.overflow.top = fonts[cur_font_id].button_overflow * 2;
        button_style.overflow.bottom = fonts[cur_font_id].button_overflow * 2;        

        // hack for special "horizontal slider thumb" button
        for (i = 0; i < _skin.customStyles.Length; i ++)
            if (_skin.customStyles[i].name.IndexOf("button") != -1)
            {
                _skin.customStyles[i].overflow.left = fonts[cur_font_id].button_overflow;
                _skin.customStyles[i].overflow.right = fonts[cur_font_id].button_overflow;
                _skin.customStyles[i].overflow.top = fonts[cur_font_id].button_overflow;
                _skin.customStyles[i].overflow.bottom = fonts[cur_font_id].button_overflow;
            }
    }

    public virtual void Main()
    {
    }
}
