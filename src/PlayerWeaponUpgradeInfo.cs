/*
 * Describes one shop weapon upgrade and switches its scene objects. InitUpgrade hides the upgrade
 * and both object arrays, while ActivateUpgrade and DeactivateUpgrade toggle only the first array.
 * SetBulletsSpeedRatio broadcasts a speed ratio down through those objects. The price is read
 * through a cache that SetPrice can overwrite.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlayerWeaponUpgradeInfo : MonoBehaviour
{
    public GameObject[] weapon_gos;
    public GameObject[] weapon_2_gos;

    public string item_name;
    public string description;
    public string locked_description;
    public Texture item_texture;
    public int price;

    public bool locked;
    public float unlock_progress;
    
    private UISprite m_ui_sprite;
    /// <summary>
    /// The value -1 marks the price as not yet taken from price.
    /// </summary>
    private int m_calculated_price = -1;

    public virtual UISprite GetUISprite()
    {
        // Looks the UISprite up once and reuses it; the lookup is retried while the sprite is
        // missing.
        if (!m_ui_sprite)
        {
            m_ui_sprite = (UISprite) GetComponent(typeof (UISprite));
        }
        return m_ui_sprite;
    }

    public virtual void InitUpgrade()
    {
        gameObject.SetActive(false);
        int i = 0;
        for (; i < Extensions.get_length(weapon_gos); i++)
        {
            weapon_gos[i].SetActive(false);
        }
        i = 0;
        // weapon_2_gos is only hidden here; no method in this class shows it.
        for (; i < Extensions.get_length(weapon_2_gos); i++)
        {
            weapon_2_gos[i].SetActive(false);
        }
    }

    public virtual void ActivateUpgrade()
    {
        gameObject.SetActive(true);
        for (int i = 0; i < Extensions.get_length(weapon_gos); i++)
        {
            weapon_gos[i].SetActive(true);
        }
    }

    public virtual void DeactivateUpgrade()
    {
        gameObject.SetActive(false);
        for (int i = 0; i < Extensions.get_length(weapon_gos); i++)
        {
            weapon_gos[i].SetActive(false);
        }
    }

    public virtual void SetBulletsSpeedRatio(float _bullets_speed_ratio)
    {
        // DontRequireReceiver lets objects that have no OnSetBulletsSpeedRatio handler ignore the
        // message instead of logging an error.
        gameObject.BroadcastMessage("OnSetBulletsSpeedRatio", _bullets_speed_ratio, SendMessageOptions.DontRequireReceiver);

        for (int i = 0; i < Extensions.get_length(weapon_gos); i++)
        {
            weapon_gos[i].BroadcastMessage("OnSetBulletsSpeedRatio", _bullets_speed_ratio, SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual int GetPrice()
    {
        // The first call copies the inspector price; after SetPrice the set value is returned
        // instead. Passing -1 to SetPrice makes the next call fall back to price.
        if (m_calculated_price == -1)
        {
            m_calculated_price = price;
        }
        return m_calculated_price;
    }

    public virtual void SetPrice(int _new_price)
    {
        m_calculated_price = _new_price;
    }
}
