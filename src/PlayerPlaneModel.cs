/*
 * Holds one player plane's stats and its special weapons in four slot arrays (main, active,
 * passive, side planes), and drives arming, input, HUD slots and side-plane placement for them.
 * Slot contents persist in PlayerPrefs under keys built from s_save_state_name, plane_type and the
 * slot type. LoadState rebuilds the arrays through PlayerInventory and clears the cached flat list
 * m_weapons. InitWeaponsArray builds that list only while it is null, so LoadState must run before
 * InitWeapons for loaded weapons to be initialized. Most lookups walk m_weapons, while main-weapon
 * cycling, the bomb and the shield go straight to the slot arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VelvoNia.Objects;
using Logger = VelvoNia.Helpers.Logger;

[System.Serializable]
public class PlayerPlaneModel : MonoBehaviour
{
    public PlayerPlaneType plane_type = PlayerPlaneType.PPT_NONE;
    public Renderer plane_renderer;
    public string plane_name                    = string.Empty;
    /// <summary>
    /// armor and the three attack power values are the fields Serialize and Deserialize carry;
    /// health_gui and armor_gui are not among them.
    /// </summary>
    public float armor                          = 5.0f;
    public float attack_power_min               = 1.0f;
    public float attack_power_max               = 10.0f;
    public float attack_power_gui               = 5.0f;
    public float health_gui                     = 100.0f;
    public float armor_gui                      = 100.0f;
    public Material material_hit;
    public Transform shadow;
    public GameObject shield;
    public TrailRenderer wing_trail_left;
    public TrailRenderer wing_trail_right;
    public Texture selection_texture;
    public float max_speed;
    /// <summary>
    /// Only non-null main weapons count when cycling; m_active_main_weapon_ix indexes among them,
    /// not into this array.
    /// </summary>
    public PlayerSpecialWeapon[] weapons_main;
    /// <summary>
    /// Index 0 is the weapon ActivateBomb and IsBombReloading use; HandleInput and the HUD only use
    /// indices from 1 up, and index 3 is the one ActivateShieldWeapon arms.
    /// </summary>
    public PlayerSpecialWeapon[] weapons_active;
    public PlayerSpecialWeapon[] weapons_pasive;
    /// <summary>
    /// Every side-plane call goes to side_planes[0] only; further entries are saved, loaded and
    /// kept in m_weapons but not driven.
    /// </summary>
    public PlayerSpecialWeaponSidePlanes[] side_planes;
    public int price_coins;
    public BillingItemType billing_item_type = BillingItemType.BIT_NONE;
    /// <summary>
    /// Flat cache of every non-null weapon, in the order main, active, passive, side planes. It
    /// stays null when all slots are empty, and it is only rebuilt after being set back to null, as
    /// LoadState does.
    /// </summary>
    private PlayerSpecialWeapon[] m_weapons;
    /// <summary>
    /// Position among the non-null entries of weapons_main, starting at 0; ActivateNextMainWeapon
    /// wraps it with a modulo.
    /// </summary>
    private int m_active_main_weapon_ix;
    [System.NonSerialized]
    public static string s_save_state_name = "plane_v10_";
    /// <summary>
    /// Return slot for LoadStateWeapons: null when the slot type has no saved count, otherwise a
    /// fresh array that LoadState reads.
    /// </summary>
    private PlayerSpecialWeapon[] m_ret_val_weapons_array;
    /// <summary>
    /// Set only by Purchase or LoadState; written to PlayerPrefs by SaveState.
    /// </summary>
    private bool m_purchased;

    public virtual void Start()
    {
        // Runs InitWeapons with whatever slots the component holds; InitPlaneModel calls it too,
        // after any LoadState.
        InitWeapons();
    }

    public virtual void InitPlaneModel()
    {
        // Trails stay hidden until StartPositionLerp shows them.
        if(wing_trail_left)
        {
            wing_trail_left.gameObject.active = false;
        }
        if(wing_trail_right)
        {
            wing_trail_right.gameObject.active = false;
        }
        // max_speed goes to the shared player controller, so the last plane to run this sets the
        // speed.
        player_controller.s_instance.SetMaxSpeed(max_speed);
        // The saved slots (the shop's equipment) are flown, as the inventory's upgrades are; the
        // main weapons armed before them are put down first.
        if (PlayerInventory.s_instance && gui_main_menu.s_initialized && !globals.s_tutorial)
        {
            DeactivateMainWeapon();
            // LoadState needs PlayerInventory.s_instance to resolve weapon types, which the
            // condition above checks.
            LoadState();
        }
        // Sees the loaded slots because LoadState set m_weapons to null; without a load, a cache
        // already built by Start is reused.
        InitWeapons();
    }

    public virtual void SaveState()
    {
        // Each slot type is written separately; an empty or null slot writes nothing, so its
        // earlier keys stay.
        SaveStateWeapons(weapons_main, eWeaponSlotType.WST_MAIN);
        SaveStateWeapons(weapons_active, eWeaponSlotType.WST_ACTIVE);
        SaveStateWeapons(weapons_pasive, eWeaponSlotType.WST_PASIVE);
        SaveStateWeapons(side_planes, eWeaponSlotType.WST_SIDE_PLANES);
        // Only a true flag is written; a plane never bought leaves the key absent, which LoadState
        // reads as 0.
        if (m_purchased)
            PlayerPrefs.SetInt(s_save_state_name + plane_type.ToString() + "_purchased", 1);
    }

    private void SaveStateWeapons(PlayerSpecialWeapon[] _special_weapons, eWeaponSlotType _slot_type)
    {
        // Example: with plane_type PPT_NONE and WST_MAIN the keys are
        // plane_v10_PPT_NONE_WST_MAIN_cnt and plane_v10_PPT_NONE_WST_MAIN_ix_0, _ix_1 and so on.
        var _base_state_name = s_save_state_name + plane_type.ToString() + "_" + _slot_type.ToString();

        if(_special_weapons == null || _special_weapons.Length == 0)
        {
            return;
        }
        // The count is written first so LoadStateWeapons knows how many index keys to read.
        PlayerPrefs.SetInt( _base_state_name + "_cnt", _special_weapons.Length);
        int _ix = 0;
        for(_ix = 0; _ix < _special_weapons.Length; _ix++)
        {
            // Empty entries are saved as SW_NONE so array positions survive, and LoadStateWeapons
            // turns SW_NONE back into null. Weapons are stored by type only, not by upgrade or
            // ammo.
            PlayerPrefs.SetInt(_base_state_name + "_ix_" + _ix, (int)(_special_weapons[_ix] ? _special_weapons[_ix].weapon_type : eSpecialWeaponType.SW_NONE));
        }
    }

    public virtual void LoadState()
    {
        // A slot type with nothing saved keeps the plane's own weapons; the flat list is rebuilt.
        LoadStateWeapons(eWeaponSlotType.WST_MAIN);
        // Each LoadStateWeapons call overwrites m_ret_val_weapons_array, so it must be read before
        // the next slot type is loaded.
        if (m_ret_val_weapons_array != null) weapons_main = m_ret_val_weapons_array;
        LoadStateWeapons(eWeaponSlotType.WST_ACTIVE);
        if (m_ret_val_weapons_array != null) weapons_active = m_ret_val_weapons_array;
        LoadStateWeapons(eWeaponSlotType.WST_PASIVE);
        if (m_ret_val_weapons_array != null) weapons_pasive = m_ret_val_weapons_array;
        LoadStateWeapons(eWeaponSlotType.WST_SIDE_PLANES);
        // The loaded array is typed PlayerSpecialWeapon; the as cast turns any entry that is not a
        // PlayerSpecialWeaponSidePlanes into null instead of throwing.
        if (m_ret_val_weapons_array != null) side_planes = System.Array.ConvertAll(m_ret_val_weapons_array, _w => _w as PlayerSpecialWeaponSidePlanes);
        m_ret_val_weapons_array = null;
        // Nulling the cache makes the next InitWeaponsArray build it from the loaded arrays;
        // otherwise m_weapons would keep the old weapons.
        m_weapons = null;
        // The default of 0 means a plane with no saved flag counts as not bought with coins.
        m_purchased = PlayerPrefs.GetInt(s_save_state_name + plane_type.ToString() + "_purchased", 0) == 1;
    }

    private void LoadStateWeapons(eWeaponSlotType _slot_type)
    {
        var _base_state_name = s_save_state_name + plane_type.ToString() + "_" + _slot_type.ToString();

        // A missing count key reads as 0 and leaves the return array null. A saved count of 3
        // gives a 3-entry array read from _ix_0 to _ix_2.
        var _arr_count = PlayerPrefs.GetInt(_base_state_name + "_cnt", 0);
        var _ix = 0;

        // Cleared first so a slot type with no saved count never returns the previous slot type's
        // array.
        m_ret_val_weapons_array = null;
        if (_arr_count != 0)
        {
            m_ret_val_weapons_array = new PlayerSpecialWeapon[_arr_count];
            for (_ix = 0; _ix < _arr_count; _ix++)
            {
                // A missing index key falls back to 666, which is not turned into null here and
                // goes to GetWeapon like any other type.
                var _special_weapon_type = (eSpecialWeaponType)PlayerPrefs.GetInt(_base_state_name + "_ix_" + _ix, 666);
                if (_special_weapon_type == eSpecialWeaponType.SW_NONE)
                {
                    m_ret_val_weapons_array[_ix] = null;
                }
                else
                {
                    // Weapon objects come from PlayerInventory, looked up by type and slot type,
                    // not from this plane's own arrays.
                    m_ret_val_weapons_array[_ix] = PlayerInventory.s_instance.GetWeapon(_special_weapon_type, _slot_type);
                }
            }
        }
    }

    public virtual void ClearSavedState()
    {
        // Deletes only as many index keys as the current arrays hold, and leaves the purchased key
        // in place.
        ClearSavedStateWeapons(weapons_main, eWeaponSlotType.WST_MAIN);
        ClearSavedStateWeapons(weapons_active, eWeaponSlotType.WST_ACTIVE);
        ClearSavedStateWeapons(weapons_pasive, eWeaponSlotType.WST_PASIVE);
        ClearSavedStateWeapons(side_planes, eWeaponSlotType.WST_SIDE_PLANES);
    }

    private void ClearSavedStateWeapons(PlayerSpecialWeapon[] _special_weapons, eWeaponSlotType _slot_type)
    {
        var _base_state_name = s_save_state_name + plane_type.ToString() + "_" + _slot_type.ToString();

        // An empty current slot deletes nothing, even if keys were saved for that slot type
        // earlier.
        if (_special_weapons == null || _special_weapons.Length == 0)
        {
            return;
        }
        PlayerPrefs.DeleteKey(_base_state_name + "_cnt");
        int _ix = 0;
        for (_ix = 0; _ix < _special_weapons.Length; _ix++)
        {
            PlayerPrefs.DeleteKey(_base_state_name + "_ix_" + _ix);
        }
    }

    public virtual IEnumerator StartPositionLerp()
    {
        // Both trails are needed; with either missing the coroutine ends at once.
        if (!wing_trail_left || !wing_trail_right)
        {
            yield break;
        }

        yield return new WaitForSeconds(0.5f);

        // Trails appear 0.5 seconds in, with a 0.5-second trail length.
        wing_trail_left.gameObject.active = true;
        wing_trail_left.time = 0.5f;
        wing_trail_right.gameObject.active = true;
        wing_trail_right.time = 0.5f;

        // Example: with s_lerp_len 3 the trails run at full length from 0.5 to 2.5 seconds and
        // then fade over the last 0.5 seconds, so the whole effect spans about s_lerp_len.
        yield return new WaitForSeconds(player_controller.s_lerp_len - 1.0f);

        float trail_timer = 0.5f;
        // Trail time shrinks by each frame's deltaTime from 0.5 to 0, shortening the trail before
        // it is hidden.
        while (trail_timer > 0)
        {
            wing_trail_left.time = trail_timer;
            wing_trail_right.time = trail_timer;
            trail_timer -= Time.deltaTime;

            yield return null;
        }
        wing_trail_left.gameObject.active = false;
        wing_trail_right.gameObject.active = false;
    }

    public virtual void InitWeapons()
    {
        // Builds m_weapons only if it is null; a cache built earlier is reused as is.
        InitWeaponsArray();
        if (m_weapons != null)
        {
            var _ix = 0;

            for (_ix = 0; _ix < m_weapons.Length; _ix++)
            {
                if (m_weapons[_ix])
                {
                    // Every non-null weapon is initialized, whichever slot it came from, before
                    // any is activated.
                    m_weapons[_ix].InitWeapon();
                }
            }

            if (weapons_main != null)
            {
                if (GuiHud.s_instance)
                {
                    // 666 is the HUD slot id ActivateMainWeapon also uses for the main weapon. It
                    // is cleared here before ActivateMainWeapon, which fills it only when more
                    // than one main weapon is non-null.
                    GuiHud.s_instance.SetGuiWeapon(666, null);
                }
                ActivateMainWeapon();
            }
            if (weapons_active != null && GuiHud.s_instance)
            {
                // HUD slots 0 to 4 are cleared first, then each slot from 1 up gets the active
                // weapon at the same index; slot 0 stays empty in the HUD.
                for (_ix = 0; _ix < 5; _ix++)
                {
                    GuiHud.s_instance.SetGuiWeapon(_ix, null);
                }
                for (_ix = 1; _ix < weapons_active.Length; _ix++)
                {
                    GuiHud.s_instance.SetGuiWeapon(_ix, weapons_active[_ix]);
                }
            }
            if (weapons_pasive != null)
            {
                for (_ix = 0; _ix < weapons_pasive.Length; _ix++)
                {
                    if (weapons_pasive[_ix])
                    {
                        // Passive weapons are switched on at once, with no input; active weapons
                        // wait for HandleInput.
                        weapons_pasive[_ix].ActivateWeapon();
                    }
                }
            }
        }
    }

    public virtual void InitWeaponsArray()
    {
        // The early return keeps the first build. Callers that change the slot arrays must set
        // m_weapons to null, as LoadState does, for the change to show here.
        if (m_weapons != null)
        {
            return;
        }
        var _ix = 0;

        var _list = new List<PlayerSpecialWeapon>();
        if (weapons_main != null)
        {
            for (_ix = 0; _ix < weapons_main.Length; _ix++)
            {
                if (weapons_main[_ix])
                {
                    _list.Add(weapons_main[_ix]);
                }
            }
        }
        if(weapons_active != null)
        {
            for (_ix = 0; _ix < weapons_active.Length; _ix++)
            {
                if (weapons_active[_ix])
                {
                    _list.Add(weapons_active[_ix]);
                }
            }
        }
        if(weapons_pasive != null)
        {
            for (_ix = 0; _ix < weapons_pasive.Length; _ix++)
            {
                if (weapons_pasive[_ix])
                {
                    _list.Add(weapons_pasive[_ix]);
                }
            }
        }
        if(side_planes != null)
        {
            for (_ix = 0; _ix < side_planes.Length; _ix++)
            {
                if (side_planes[_ix])
                {
                    _list.Add(side_planes[_ix]);
                }
            }
        }
        // With no non-null weapon in any slot the cache stays null, so each lazy caller below
        // rebuilds it and again finds nothing.
        if (_list.Count != 0)
        {
            m_weapons = _list.ToArray();
        }
    }

    public virtual void ActivateWeapon(eSpecialWeaponType _swt)
    {
        if (m_weapons == null)
        {
            return;
        }
        // Only the first weapon of that type, in main, active, passive, side order, is activated.
        for (int _ix = 0; _ix < m_weapons.Length; _ix++)
        {
            if (m_weapons[_ix] && m_weapons[_ix].weapon_type == _swt)
            {
                m_weapons[_ix].ActivateWeapon();
                break;
            }
        }
    }

    public virtual void UpdateInternal()
    {
        // The plane's right vector is flattened onto the horizontal plane and scaled to 13 units,
        // so the side planes stay level and 13 units to each side when the plane banks. Example:
        // right (0.8, 0.6, 0) becomes (13, 0, 0).
        var _side_plane_offset = player_controller.s_player_transform.right;
        _side_plane_offset.y = 0;
        _side_plane_offset.Normalize();
        _side_plane_offset *= 13.0f;//added sideplane X offset

        UpdateSidePlanesPos(player_controller.s_player_transform.position - _side_plane_offset,
                            player_controller.s_player_transform.position + _side_plane_offset);

        player_controller.s_instance.UpdateShadow();
    }

    public virtual void UpdateSidePlanesPos(Vector3 _side_plane_left_pos, Vector3 _side_plane_right_pos)
    {
        if (side_planes != null && side_planes.Length != 0)
        {
            // Only side_planes[0] is moved; it receives both positions.
            side_planes[0].UpdateSidePlanesPos(_side_plane_left_pos, _side_plane_right_pos);
        }
    }

    public virtual void UpgradeWeapon(eBonusType bonus_type)
    {
        if (m_weapons == null)
        {
            return;
        }
        for (int _ix = 0; _ix < m_weapons.Length; _ix++)
        {
            if (m_weapons[_ix])
            {
                // The bonus type is passed to each non-null cached weapon, whatever its slot.
                m_weapons[_ix].UpgradeWeapon(bonus_type);
            }
        }
    }

    public virtual void HandleInput()
    {
        var _weapons_active_length = weapons_active == null ? 0 : weapons_active.Length;
        // Index 0 is skipped. Active slot n listens to the eWeaponSlotInput with value n-1, so
        // slot 1 maps to value 0. The first slot whose key is down wins, and the rest are ignored
        // that frame.
        for (int _ix = 1; _ix < _weapons_active_length; _ix++)
        {
            var _weapon = weapons_active[_ix];
            if (_weapon && _weapon.IsActivable() && _weapon.input_type != eWeaponSlotInput.WSI_NONE && InputMy.GetSpecialWeaponKey((eWeaponSlotInput)(_ix-1)))
            {
                // Activating one slot deactivates every other non-null active weapon, index 0
                // included.
                ActivateOneSlotWeapon(_ix, weapons_active);
                break;
            }
        }
        // Main-weapon switching is checked in the same frame, even after an active slot fired.
        if(InputMy.GetSpecialWeaponKey(eWeaponSlotInput.WSI_WEAPON_1_2))
        {
            if(weapons_main != null && weapons_main.Length > 1)
            {
                ActivateNextMainWeapon();   
            }
        }
        
        // Debug-only: keys 0 and 9 raise or lower the upgrade of weapons_main[0] within 0 to
        // max_upgrade and reapply it.
        if (globals.s_debug)
        {
            if (weapons_main != null && weapons_main.Length > 0)
            {
                if (weapons_main[0])
                {
                    if (Input.GetKeyDown(KeyCode.Alpha0))
                    {
                        if (weapons_main[0].upgrade < weapons_main[0].max_upgrade)
                        {
                            weapons_main[0].upgrade++;
                            weapons_main[0].UpdateWeaponByUpgrade();
                        }
                    }else if (Input.GetKeyDown(KeyCode.Alpha9))
                    {
                        if (weapons_main[0].upgrade > 0)
                        {
                            weapons_main[0].upgrade--;
                            weapons_main[0].UpdateWeaponByUpgrade();
                        }
                    }
                }
            }
        }
    }

    public virtual void ActivateNextMainWeapon()
    {
        if (weapons_main != null && weapons_main.Length > 1)
        {
            // Counts non-null main weapons. Example: [A, null, B] gives 2, so the index goes 0, 1,
            // 0, and ActivateMainWeapon maps 1 to B.
            var _active_weapons_count = 0;
            for (int i = 0; i < weapons_main.Length; i++)
            {
                if (weapons_main[i])
                {
                    _active_weapons_count++;
                }
            }

            if (_active_weapons_count > 1)
            {
                this.m_active_main_weapon_ix = ((this.m_active_main_weapon_ix + 1) % _active_weapons_count);
                ActivateMainWeapon();
            }
        }
    }

    public virtual void ActivateFirstSpecificMainWeapon()
    {
        // Picks the first non-null main weapon whose type is not SW_CANNON_CORSAIR. Example:
        // [corsair, null, X] skips the corsair with _count at 1, so X gets index 1. If all are
        // corsairs, index 0 is used.
        if(weapons_main != null && weapons_main.Length > 0)
        {
            m_active_main_weapon_ix = 0;
            var _count = 0;
            for (int i = 0; i < weapons_main.Length; i++)
            {
                if (weapons_main[i])
                {
                    if (weapons_main[i].weapon_type != eSpecialWeaponType.SW_CANNON_CORSAIR)
                    {
                        m_active_main_weapon_ix = _count;
                        ActivateMainWeapon();
                        return;
                    }
                    _count++;
                }
            }

            ActivateMainWeapon();
        }
    }

    public virtual void DeactivateAllWeapons()
    {
        if (m_weapons == null)
        {
            InitWeaponsArray();
            if(m_weapons == null)
            {
                return;
            }
        }
        for (int _ix = 0; _ix < m_weapons.Length; _ix++)
        {
            if (m_weapons[_ix])
            {
                m_weapons[_ix].DeactivateWeapon();
            }
        }
        DeactivateSideWeapons();
    }

    public virtual PlayerSpecialWeapon FindWeapon(eSpecialWeaponType _weapon_type)
    {
        if (m_weapons == null)
        {
            InitWeaponsArray();
            if (m_weapons == null)
            {
                return null;
            }
        }
        for (int _ix = 0; _ix < m_weapons.Length; _ix++)
        {
            if (m_weapons[_ix] && m_weapons[_ix].weapon_type == _weapon_type)
            {
                return m_weapons[_ix];
            }
        }
        return null;
    }

    public virtual void ActivateMainWeapon()
    {
        if (weapons_main != null && weapons_main.Length > 0)
        {
            // With several slots, only non-null weapons are counted and numbered; the one numbered
            // m_active_main_weapon_ix is turned on and the rest off.
            if( weapons_main.Length > 1 )
            {
                var _ix = 0;
                //find active ix length
                var _active_ix_length = 0;
                for (_ix = 0; _ix < weapons_main.Length; _ix++)
                {
                    var _weapon_main = weapons_main[_ix];
                    if (_weapon_main)
                    {
                        _active_ix_length++;
                    }
                }
                if (_active_ix_length > 1)
                {
                    // The HUD main slot shows the weapon the next switch would pick, not the armed
                    // one. Example: 3 non-null weapons with index 2 arms the third and shows the
                    // first.
                    var _next_active_weapon_ix = ((this.m_active_main_weapon_ix + 1) % _active_ix_length);
                    _active_ix_length = 0;
                    for (_ix = 0; _ix < weapons_main.Length; _ix++)
                    {
                        var _weapon_main = weapons_main[_ix];
                        if (_weapon_main)
                        {
                            _weapon_main.ActivateWeapon(_active_ix_length == this.m_active_main_weapon_ix);

                            if (GuiHud.s_instance && _active_ix_length == _next_active_weapon_ix)
                            {
                                GuiHud.s_instance.SetGuiWeapon(666, _weapon_main);
                            }
                            _active_ix_length++;
                        }
                    }
                }else
                if (weapons_main[0])
                {
                    weapons_main[0].ActivateWeapon(true);
                }
            }else
            if(weapons_main[0])
            {  
                weapons_main[0].ActivateWeapon(true);
            }
        }
        {
            // Side weapon 1 turns on and side weapon 2 off on every call, even when weapons_main
            // is null or empty.
            ActivateSideWeapon1(true);   
        }
        ActivateSideWeapon2(false);
    }

    public virtual void DeactivateMainWeapon()
    {
        if (weapons_main != null && weapons_main.Length > 0)
        {
            for (var _ix = 0; _ix < weapons_main.Length; _ix++)
            {
                var _weapon_main = weapons_main[_ix];
                if (_weapon_main)
                {
                    // Every main weapon is turned off through ActivateWeapon(false), not
                    // DeactivateWeapon. m_active_main_weapon_ix is kept, so ActivateMainWeapon
                    // rearms the same one.
                    _weapon_main.ActivateWeapon(false);
                }
            }
        }
        // Side weapon 2 is left as it is here.
        ActivateSideWeapon1(false);
    }

    public virtual void ActivateSideWeapon1(bool _activate)
    {
        // These side_planes helpers all forward to side_planes[0] and do nothing when the array is
        // null or empty.
        if(side_planes != null && side_planes.Length != 0)
        {
            side_planes[0].ActivateSideWeapon1(_activate);
        }
    }

    public virtual void ActivateSideWeapon2(bool _activate)
    {
        if (side_planes != null && side_planes.Length != 0)
        {
            side_planes[0].ActivateSideWeapon2(_activate);
        }
    }

    public virtual void DeactivateSideWeapons()
    {
        if (side_planes != null && side_planes.Length != 0)
        {
            side_planes[0].DeactivateSideWeapons();
        }
    }

    public virtual void SetSidePlanesAnimatedTransform(Transform _animated_transform, bool _left_side)
    {
        if (side_planes != null && side_planes.Length != 0)
        {
            side_planes[0].SetSidePlanesAnimatedTransform(_animated_transform, _left_side);
        }
    }

    public virtual void ActivateSidePlanes( bool _activate )
    {
        if(side_planes != null && side_planes.Length != 0)
        {
            if(_activate)
            {
                side_planes[0].ActivateWeapon();
            }else
            {
                side_planes[0].DeactivateWeapon();
            }
        }
    }

    public virtual void SidePlanesOnBombFire()
    {
        // Only the left side plane reacts to a bomb fire, and only while its GameObject is active.
        if(side_planes != null && side_planes.Length != 0 && side_planes[0].side_plane_left && side_planes[0].side_plane_left.active)
        {
            side_planes[0].side_plane_left.OnBombFire();
        }
    }

    public virtual void ActivateOneSlotWeapon(int _weapon_ix, PlayerSpecialWeapon[] _special_weapons)
    {
        // Exclusive switch: the weapon at _weapon_ix is activated and every other non-null entry
        // is deactivated; an index outside the array deactivates all of them.
        var _weapons_active_length = _special_weapons == null ? 0 : _special_weapons.Length;
        for (int _ix = 0; _ix < _weapons_active_length; _ix++)
        {
            var _weapon = _special_weapons[_ix];
            if (_weapon)
            {
                if(_ix == _weapon_ix)
                {
                    _weapon.ActivateWeapon();
                }else
                {
                    _weapon.DeactivateWeapon();
                }
            }
        }
    }

    public virtual void ActivateShieldWeapon()
    {
        // Slot 3 of weapons_active gets one added ammo and is activated when not already active,
        // and every other active slot, index 0 included, is deactivated. Below max ammo the ammo
        // is added before activation; at max it is added after.
        for (int _ix = 0; _ix < weapons_active.Length; _ix++)
        {
            var _weapon = weapons_active[_ix];
            if (_weapon)
            {
                if(_ix == 3)
                {
               if (!_weapon.IsWeaponActive())
                {
                    if (_weapon.GetAmmo() < _weapon.GetMaxAmmo())
                    {
                        _weapon.AddAmmo(1);
                        _weapon.ActivateWeapon();
                    }else
                    {
                        _weapon.ActivateWeapon();
                        _weapon.AddAmmo(1);
                    }
                }
                }else
                {
                    _weapon.DeactivateWeapon();
                }
            }
        }
    }

    public virtual bool IsWeaponReloading(eSpecialWeaponType _swt)
    {
        if (m_weapons == null)
        {
            // Lookups build the cache on demand so they work before InitWeapons; only the first
            // weapon of the given type is checked.
            InitWeaponsArray();
            if (m_weapons == null)
            {
                return false;
            }
        }
        for (int _ix = 0; _ix < m_weapons.Length; _ix++)
        {
            if (m_weapons[_ix] && m_weapons[_ix].weapon_type == _swt)
            {
                return m_weapons[_ix].IsWeaponReloading();
            }
        }
        return false;
    }

    public virtual bool IsBombReloading()
    {
        // Expects weapons_active to have at least one entry when it is not null, since index 0 is
        // read directly.
        return (weapons_active != null && weapons_active[0]  && weapons_active[0].IsWeaponReloading());
    }

    public virtual void ActivateBomb()
    {
        if(weapons_active != null && weapons_active[0])
        {
            weapons_active[0].ActivateWeapon();
        }
    }

    public virtual bool IsWeaponActive(eSpecialWeaponType _swt)
    {
        if (m_weapons == null)
        {
            InitWeaponsArray();
            if (m_weapons == null)
            {
                return false;
            }
        }
        for (int _ix = 0; _ix < m_weapons.Length; _ix++)
        {
            if (m_weapons[_ix] && m_weapons[_ix].weapon_type == _swt)
            {
                return m_weapons[_ix].IsWeaponActive();
            }
        }
        return false;
    }

    public virtual PlayerSpecialWeapon[] GetSlotWeapons(eWeaponSlotType _slot_type)
    {
        // Returns the field's own array, so element changes by the caller affect this plane,
        // though m_weapons is not rebuilt. Unknown slot types give null.
        if(_slot_type == eWeaponSlotType.WST_ACTIVE)
        {
            return weapons_active;
        }else
        if (_slot_type == eWeaponSlotType.WST_PASIVE)
        {
            return weapons_pasive;
        }else
        if (_slot_type == eWeaponSlotType.WST_MAIN)
        {
            return weapons_main;
        }else
            if (_slot_type == eWeaponSlotType.WST_SIDE_PLANES)
        {
            return side_planes;
        }
        return null;
    }

    public virtual bool IsPurchased()
    {
        var _billing_item = BillingSystem.GetItem(billing_item_type);
        // A plane counts as purchased when bought with coins (Purchase, saved with the plane's
        // state), with no billing item, a held reward for that item, or a price of 0.
        return ( m_purchased || !_billing_item || Reward.HasReward(_billing_item.GetFirstRewardType()) || (_billing_item.price == 0));
    }

    public virtual void Purchase()
    {
        // Sets only the in-memory flag; it reaches PlayerPrefs on the next SaveState.
        m_purchased = true;
    }

    public virtual void SetBulletsSpeedRatio(float _bullets_speed_ratio)
    {
        if (m_weapons == null)
        {
            InitWeaponsArray();
            if (m_weapons == null)
            {
                return;
            }
        }
        for (int _ix = 0; _ix < m_weapons.Length; _ix++)
        {
            if (m_weapons[_ix])
            {
                m_weapons[_ix].SetBulletsSpeedRatio( _bullets_speed_ratio );
            }
        }
    }

    public virtual GameDataItem Serialize()
    {
        // Any exception while building is logged and turns into a null result, so callers must
        // handle null.
        try
        {
            var _game_data_item = new GameDataItem();
            // The key is the plane_type name, so two planes of the same type produce the same key.
            _game_data_item.Key = plane_type.ToString();
            _game_data_item.Values = new Dictionary<string,object>();
            _game_data_item.Values["armor"] = armor;
            _game_data_item.Values["attack_power_min"] = attack_power_min;
            _game_data_item.Values["attack_power_max"] = attack_power_max;
            _game_data_item.Values["attack_power_gui"] = attack_power_gui;
            return _game_data_item;
        }catch(Exception _exception)
        {
            Logger.LogException(_exception);
            return null;
        }
    }

    public virtual void Deserialize(GameDataItem _game_data_item)
    {
        try
        {
            // Convert.ToSingle accepts the boxed value whatever its numeric type. A missing key
            // throws and is logged, leaving fields assigned before it changed and the rest
            // unchanged.
            armor = Convert.ToSingle(_game_data_item.Values["armor"]);
            attack_power_min = Convert.ToSingle(_game_data_item.Values["attack_power_min"]);
            attack_power_max = Convert.ToSingle(_game_data_item.Values["attack_power_max"]);
            attack_power_gui = Convert.ToSingle(_game_data_item.Values["attack_power_gui"]);
        }catch(Exception _exception)
        {
            Logger.LogException(_exception);
        }
    }
}
