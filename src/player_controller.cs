using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using VelvoNia.Objects;

/// <summary>
/// The player's plane and the driver of a mission frame. Each frame it reads the controls chosen
/// in GuiSettings, moves the plane inside the screen, advances the camera (which fires the passed
/// triggers), runs the plane model's input and update, then the enemies and the bullets. In the
/// main menu it only holds the previewed plane models.
/// </summary>
[System.Serializable]
public class player_controller : MonoBehaviour
{
	public PlayerPlaneModel[] plane_models_list;
	public float health = 100.0f;
	public ObscuredInt lifes_cnt = 0;
	public int weapon_upgrade = 0;
	public int weapon_upgrade_side_planes = -1;
	// Half width of the band the plane may fly in, to each side of the camera.
	public float camera_out_death_zone = 60.0f;
	// How far the plane may fly ahead of or behind its start distance from the camera.
	public float move_range_z = 30.0f;
	public float hit_radius = 6.0f;

	[System.NonSerialized] public static player_controller s_instance;
	[System.NonSerialized] public static GameObject s_player;
	[System.NonSerialized] public static Transform s_player_transform;
	[System.NonSerialized] public static Vector3 s_player_pos;
	[System.NonSerialized] public static float s_player_height;
	[System.NonSerialized] public static float s_player_hit_radius_sq;
	[System.NonSerialized] public static Plane s_player_plane;
	[System.NonSerialized] public static int s_plane_model_ix;
	[System.NonSerialized] public static int s_preview_model_weapon_ix;
	[System.NonSerialized] public static int s_controlls_type;
	[System.NonSerialized] public static float s_controlls_zero_pos = -0.5f;
	[System.NonSerialized] public static float s_controlls_sensitivity = 0.35f;
	[System.NonSerialized] public static bool s_fps_visible;
	[System.NonSerialized] public static bool s_paused;
	[System.NonSerialized] public static int s_max_lifes_cnt = 3;

	// Blend of the plane (and its height offset) back to its place after a camera move; the
	// timer counts down from s_lerp_len. Callers set the start values, then StartPositionLerp.
	[System.NonSerialized] public static float s_lerp_timer;
	[System.NonSerialized] public static float s_lerp_len;
	[System.NonSerialized] public static Vector3 s_lerp_start_player_pos;
	[System.NonSerialized] public static Quaternion s_lerp_start_player_rot = Quaternion.identity;
	[System.NonSerialized] public static Vector3 s_lerp_start_cam_pos;
	[System.NonSerialized] public static Quaternion s_lerp_start_cam_rot = Quaternion.identity;
	[System.NonSerialized] public static float s_lerp_start_player_cam_offset_y;
	[System.NonSerialized] public static float s_lerp_end_player_cam_offset_y;
	[System.NonSerialized] public static float s_lerp_start_fov;
	[System.NonSerialized] public static float s_lerp_end_fov;
	// The plane flies at cam_start_position.y + s_player_cam_offset_y.
	[System.NonSerialized] public static float s_player_cam_offset_y;
	[System.NonSerialized] public static float s_start_player_cam_offset_y;
	[System.NonSerialized] public static Vector3 cam_start_position;
	[System.NonSerialized] public static Quaternion cam_start_rotation = Quaternion.identity;

	private static float s_time_scale = 1.0f;

	private bool m_mission;
	private gui_pause_menu m_gui_pause_menu;
	private Vector3 m_rel_pos;
	private Vector3 m_start_rel_pos;
	private Quaternion m_start_rot;
	private float m_bank;
	private float m_max_speed = 60.0f;
	private Vector2 m_prev_touch_pos;
	private Transform m_animated_transform;

	public virtual void Awake()
	{
		s_instance = this;
		s_player = gameObject;
		s_player_transform = transform;
		s_paused = false;
		s_fps_visible = PlayerPrefs.GetInt("s_fps_visible", 0) == 1;
		s_player_hit_radius_sq = hit_radius * hit_radius;
		m_start_rot = transform.rotation;
		UpdatePlayerPos(transform.position);
		// Found while every object of the level is still active (the pause menu hides itself in Start).
		m_gui_pause_menu = (gui_pause_menu)FindObjectOfType(typeof(gui_pause_menu));
		// The downloaded plane values, as PlayerInventory applies its own in Awake.
		UpdateFromGameData();
	}

	public virtual void Start()
	{
		m_mission = camera_movement.s_instance;
		UpdatePlaneModel();
		OnWeaponUpgrade();
		if (!m_mission)
			return;

		cam_start_position = camera_movement.s_camera_transform.position;
		cam_start_rotation = camera_movement.s_camera_transform.rotation;
		m_rel_pos = m_start_rel_pos = new Vector3(s_player_pos.x - cam_start_position.x, 0, s_player_pos.z - cam_start_position.z);
		s_start_player_cam_offset_y = s_player_cam_offset_y = s_lerp_end_player_cam_offset_y = s_player_pos.y - cam_start_position.y;
		s_lerp_timer = 0;

		PlatformUtils.InitTouch();
		InputMy.ClearState();
		iCadeBinding.setActive(s_controlls_type == (int)eControllsType.UT_JOYTOUCH);
		if (WorldClipper.s_instance)
			WorldClipper.s_instance.OnPlayerInitialized();

		if (m_gui_pause_menu)
			m_gui_pause_menu.SetTailGunnerController(TailGunnerController.s_instance);
		// The plane selection shown at the level start holds the world until it is tapped away.
		if (m_gui_pause_menu && (gui_main_menu.s_initialized || globals.s_debug_show_plane_select_always))
		{
			s_time_scale = 1.0f;
			s_paused = true;
			Time.timeScale = 0;
		}
	}

	public virtual void Update()
	{
		if (!m_mission)
			return;
		PlatformUtils.UpdateTouches();
		PlatformUtils.UpdateMovingTouch();
		if (s_controlls_type == (int)eControllsType.UT_JOYTOUCH)
			iCadeBinding.updateState();

		if (!s_paused && (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Pause) || Input.GetKeyDown(KeyCode.Menu)))
		{
			if (GuiHud.s_instance && GuiHud.s_instance.gui_pause_menu)
				GuiHud.WorldPause();
			else
				globals.WorldPause(true);
		}
		if (s_paused)
			return;

		camera_movement.s_instance.UpdateInternal();
		camera_movement.s_instance.UpdateCameraPosition();

		UpdatePlayerMovement();

		PlayerPlaneModel plane_model = GetActivePlaneModel();
		if ((object)m_animated_transform == null)
		{
			plane_model.HandleInput();
			if (PlatformUtils.GetTouchDoubleTap() || PlatformUtils.GetTouchSecondTap() || Input.GetKeyDown(KeyCode.Space) || iCadeBinding.IsDownButtonA())
				plane_model.ActivateBomb();
		}
		plane_model.UpdateInternal();

		if (EnemyManager.s_instance)
			EnemyManager.s_instance.UpdateInternalAll();
		BulletsManager.UpdateInternalAll();

		GuiHud.UpdateGui();
		if (s_fps_visible && Time.unscaledDeltaTime > 0)
			GuiHud.SetDebugText("FPS " + Mathf.FloorToInt(1.0f / Time.unscaledDeltaTime + 0.5f));
	}

	// Moves the plane by the chosen controls inside the screen band and places it after the camera.
	private void UpdatePlayerMovement()
	{
		float dt = Time.deltaTime;
		Vector3 prev_rel_pos = m_rel_pos;

		if ((object)m_animated_transform != null)
		{
			if (m_animated_transform && m_animated_transform.gameObject.activeInHierarchy)
			{
				s_player_transform.position = m_animated_transform.position;
				s_player_transform.rotation = m_animated_transform.rotation;
				UpdatePlayerPos(s_player_transform.position);
				return;
			}
			// The animation is over: blend back to the plane's place and give it its guns back.
			m_animated_transform = null;
			s_lerp_timer = s_lerp_len = 1.0f;
			s_lerp_start_player_pos = s_player_pos;
			s_lerp_start_player_rot = s_player_transform.rotation;
			GetActivePlaneModel().ActivateMainWeapon();
		}

		Vector3 dir = GetKeysDirection() * GuiSettings.s_keyboard_sensitivity;
		bool touching = PlatformUtils.GetTouchFingerId() != -1;
		Vector2 touch_pos = PlatformUtils.GetMovingTouchPos();
		float screen_to_world = 2.0f * camera_out_death_zone / Mathf.Max(1, Screen.width);

		switch ((eControllsType)s_controlls_type)
		{
		case eControllsType.UT_TOUCH:
			if (touching)
			{
				// The touched point of the screen is where the plane heads for.
				Vector3 target = new Vector3((touch_pos.x / Mathf.Max(1, Screen.width) * 2.0f - 1.0f) * camera_out_death_zone, 0,
					m_start_rel_pos.z + (touch_pos.y / Mathf.Max(1, Screen.height) * 2.0f - 1.0f) * move_range_z);
				Vector3 to_target = target - m_rel_pos;
				m_rel_pos += to_target.magnitude > m_max_speed * dt ? to_target.normalized * m_max_speed * dt : to_target;
			}
			break;
		case eControllsType.UT_RELATIVE_TOUCH:
			// The plane follows the finger's movement, scaled by the relative sensitivity.
			if (touching && !PlatformUtils.GetTouchBegan())
				m_rel_pos += new Vector3(touch_pos.x - m_prev_touch_pos.x, 0, touch_pos.y - m_prev_touch_pos.y) * screen_to_world * GuiSettings.s_relative_sensitivity;
			break;
		case eControllsType.UT_TILT:
			Vector3 acc = Vector3.zero;
			if (PlatformUtils.GetAccelerationInput(ref acc))
				dir += new Vector3(acc.x, 0, acc.y - s_controlls_zero_pos) / Mathf.Max(0.01f, s_controlls_sensitivity);
			break;
		case eControllsType.UT_JOYTOUCH:
			Vector3 joypad = Vector3.zero;
			if (!PlatformUtils.GetSecondaryTouchJoypadLeft(ref joypad))
				joypad = new Vector3(Input.GetAxisRaw("Horizontal") + (iCadeBinding.IsDownJoystickRight() ? 1 : 0) - (iCadeBinding.IsDownJoystickLeft() ? 1 : 0), 0,
					Input.GetAxisRaw("Vertical") + (iCadeBinding.IsDownJoystickUp() ? 1 : 0) - (iCadeBinding.IsDownJoystickDown() ? 1 : 0));
			dir += joypad * GuiSettings.s_joypad_sensitivity;
			break;
		}
		m_prev_touch_pos = touch_pos;

		if (dir.sqrMagnitude > 1)
			dir.Normalize();
		m_rel_pos += dir * m_max_speed * dt;
		m_rel_pos.x = Mathf.Clamp(m_rel_pos.x, -camera_out_death_zone, camera_out_death_zone);
		m_rel_pos.z = Mathf.Clamp(m_rel_pos.z, m_start_rel_pos.z - move_range_z, m_start_rel_pos.z + move_range_z);

		// The plane banks into a sideways move.
		float side_speed = dt > 0 ? (m_rel_pos.x - prev_rel_pos.x) / (dt * m_max_speed) : 0;
		m_bank = Mathf.Lerp(m_bank, -30.0f * Mathf.Clamp(side_speed, -1, 1), Mathf.Clamp01(5.0f * dt));

		Vector3 pos = new Vector3(camera_movement.s_forced_cam_pos.x + m_rel_pos.x, 0, camera_movement.s_camera_pos_without_player_offset.z + m_rel_pos.z);
		Quaternion rot = m_start_rot * Quaternion.Euler(0, 0, m_bank);
		float lerp = 0;
		if (s_lerp_timer > 0)
		{
			s_lerp_timer = Mathf.Max(0, s_lerp_timer - dt);
			lerp = s_lerp_len > 0 ? Mathf.SmoothStep(0, 1, s_lerp_timer / s_lerp_len) : 0;
			s_player_cam_offset_y = Mathf.Lerp(s_lerp_end_player_cam_offset_y, s_lerp_start_player_cam_offset_y, lerp);
			// The start point travels on with the camera, as the camera's own blends do.
			s_lerp_start_player_pos.z += camera_movement.GetFramePositionDelta().z;
		}
		pos.y = cam_start_position.y + s_player_cam_offset_y;
		if (lerp > 0)
		{
			pos = Vector3.Lerp(pos, s_lerp_start_player_pos, lerp);
			rot = Quaternion.Lerp(rot, s_lerp_start_player_rot, lerp);
		}
		s_player_transform.position = pos;
		s_player_transform.rotation = rot;
		UpdatePlayerPos(pos);
	}

	private static Vector3 GetKeysDirection()
	{
		Vector3 dir = Vector3.zero;
		if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A)) dir.x -= 1;
		if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D)) dir.x += 1;
		if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W)) dir.z += 1;
		if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S)) dir.z -= 1;
		return dir;
	}

	private static void UpdatePlayerPos(Vector3 _pos)
	{
		s_player_pos = _pos;
		s_player_height = _pos.y;
		s_player_plane = new Plane(Vector3.up, _pos);
	}

	// ---- controls (GuiSettings) ----

	public static void SetControllsType(int _controlls_type)
	{
		s_controlls_type = _controlls_type;
	}

	public static void SetControllsZeroPos(float _zero_pos)
	{
		s_controlls_zero_pos = _zero_pos;
	}

	public static void SetControllsSensitivity(float _sensitivity)
	{
		s_controlls_sensitivity = _sensitivity;
	}

	// ---- pause, music and sounds ----

	public static void WorldPause(bool _pause)
	{
		WorldPause(_pause, false);
	}

	/// <summary>
	/// Stops or restarts the world's time. Without NGUI the pause brings up the older pause menu
	/// (gui_pause_menu), which resumes the world itself.
	/// </summary>
	public static void WorldPause(bool _pause, bool _use_ngui)
	{
		if (_pause && !s_paused)
			s_time_scale = Time.timeScale;
		s_paused = _pause;
		Time.timeScale = _pause ? 0 : (s_time_scale > 0 ? s_time_scale : 1.0f);
		if (_pause && !_use_ngui && s_instance && s_instance.m_gui_pause_menu)
		{
			s_instance.m_gui_pause_menu.gameObject.SetActive(true);
			s_instance.m_gui_pause_menu.OnShowPauseMenu();
		}
	}

	/// <summary>
	/// Music is paused and the other sounds muted; the music keeps ignoring the listener volume.
	/// </summary>
	public static void PauseMusicAndSounds()
	{
		if (GuiSettings.GetMusic())
			GuiSettings.GetMusic().Pause();
		AudioListener.volume = 0;
	}

	/// <summary>
	/// With _resync_music the music seeks to where the camera's travel puts it (in a mission).
	/// </summary>
	public static void PlayMusicAndSounds(bool _resync_music)
	{
		if (_resync_music && camera_movement.s_instance)
			GuiSettings.ResyncMusic();
		else
		{
			if (GuiSettings.GetMusic())
				GuiSettings.GetMusic().Play();
			GuiSettings.ApplySoundVolume();
		}
	}

	public virtual void ResyncMusicWithFade(bool _fade)
	{
		GuiSettings.ResyncMusic();
		if (_fade && GuiSettings.s_instance)
			StartCoroutine(MusicFadeInCR());
	}

	private IEnumerator MusicFadeInCR()
	{
		for (float t = 0; t < 1.0f; t += Time.unscaledDeltaTime)
		{
			GuiSettings.s_instance.SetMusicVolume(t * GuiSettings.GetMusicVolume());
			yield return null;
		}
		GuiSettings.s_instance.SetMusicVolume(GuiSettings.GetMusicVolume());
	}

	// ---- health, lives, score ----

	/// <summary>
	/// Damage is lessened by the plane's armor and ignored while a special weapon shields the
	/// player. At zero health a life is spent; with none left the revive page opens, or the game
	/// is over where there is none.
	/// </summary>
	public virtual void OnDamage(float _damage)
	{
		if (health <= 0 || PlayerSpecialWeapon.IsPlayerInvulnerable())
			return;
		health -= _damage / Mathf.Max(1.0f, GetActivePlaneModel().armor);
		if (health > 0)
			return;
		health = 0;
		if (lifes_cnt.ToInt() > 0)
		{
			lifes_cnt = lifes_cnt.ToInt() - 1;
			health = 100.0f;
			foreach (PlayerSpecialWeapon weapon in GetActivePlaneModel().GetSlotWeapons(eWeaponSlotType.WST_MAIN) ?? new PlayerSpecialWeapon[0])
				if (weapon)
				{
					weapon.DowngradeWeaponOnDeath();
					weapon.UpdateWeaponByUpgrade();
				}
			OnWeaponUpgrade();
		}
		else if (GuiHud.s_instance && GuiHud.s_instance.gui_revive)
		{
			GuiHud.ShowRevive();
			globals.WorldPause(true, true);
		}
		else
			globals.GameFinished(GameFinishedReason.GFR_GAME_OVER);
		GuiHud.UpdateGui();
	}

	public virtual void OnRevive()
	{
		health = 100.0f;
		globals.WorldPause(false, true);
		GuiHud.UpdateGui();
	}

	public virtual void OnAddScore(int _score)
	{
		int score = Mathf.FloorToInt(_score * PlayerInventory.GetScoreMP() + 0.5f);
		globals.s_player_score = globals.s_player_score + score;
		globals.s_mission_score = globals.s_mission_score + score;
		GuiHud.UpdateGui();
	}

	/// <summary>
	/// Takes the upgrade levels of the main gun and of the side planes (-1 without them) from the
	/// active plane model.
	/// </summary>
	public virtual void OnWeaponUpgrade()
	{
		PlayerPlaneModel plane_model = GetActivePlaneModel();
		PlayerSpecialWeapon main_weapon = GetMainWeapon();
		weapon_upgrade = main_weapon ? main_weapon.upgrade : 0;
		PlayerSpecialWeapon side_planes = plane_model && plane_model.side_planes != null && plane_model.side_planes.Length != 0 ? plane_model.side_planes[0] : null;
		weapon_upgrade_side_planes = side_planes && side_planes.IsWeaponActive() ? side_planes.upgrade : -1;
		UpdateSpecialWeaponTextures();
	}

	public virtual int GetMaxWeaponUpgrade()
	{
		PlayerSpecialWeapon main_weapon = GetMainWeapon();
		return main_weapon ? main_weapon.max_upgrade : 0;
	}

	private PlayerSpecialWeapon GetMainWeapon()
	{
		PlayerPlaneModel plane_model = GetActivePlaneModel();
		return plane_model && plane_model.weapons_main != null && plane_model.weapons_main.Length != 0 ? plane_model.weapons_main[0] : null;
	}

	// ---- plane models ----

	public virtual PlayerPlaneModel GetActivePlaneModel()
	{
		if (plane_models_list == null || plane_models_list.Length == 0)
			return null;
		return plane_models_list[Mathf.Clamp(s_plane_model_ix, 0, plane_models_list.Length - 1)];
	}

	public virtual void UpdatePlaneModel()
	{
		if (plane_models_list == null || plane_models_list.Length == 0)
			return;
		s_plane_model_ix = Mathf.Clamp(s_plane_model_ix, 0, plane_models_list.Length - 1);
		for (int i = 0; i < plane_models_list.Length; i++)
			if (plane_models_list[i])
				plane_models_list[i].gameObject.SetActive(i == s_plane_model_ix);
		// The side planes fly once bought (below upgrade 0 they stay away), their guns armed with
		// the plane's; the extra-life slot's level gives the spare lives.
		GetActivePlaneModel().ActivateSidePlanes(true);
		GetActivePlaneModel().InitPlaneModel();
		PlayerSpecialWeapon life = GetActivePlaneModel().FindWeapon(eSpecialWeaponType.SW_LIFE);
		if (life && life.upgrade >= 0)
			lifes_cnt = Mathf.Min(life.upgrade + 1, s_max_lifes_cnt);
	}

	public virtual void UpdatePlaneModelByType(PlayerPlaneType _plane_type)
	{
		for (int i = 0; i < plane_models_list.Length; i++)
			if (plane_models_list[i] && plane_models_list[i].plane_type == _plane_type)
			{
				s_plane_model_ix = i;
				UpdatePlaneModel();
				return;
			}
	}

	public virtual void SetMaxSpeed(float _max_speed)
	{
		if (_max_speed > 0)
			m_max_speed = _max_speed;
	}

	// The player's position from the camera's (without its offsets).
	public virtual Vector3 GetRelPos()
	{
		return s_player_pos - camera_movement.s_camera_pos_without_player_offset;
	}

	public virtual void UpdateShadow()
	{
		PlayerPlaneModel plane_model = GetActivePlaneModel();
		if (!plane_model || !plane_model.shadow)
			return;
		RaycastHit hit;
		bool on_ground = Physics.Raycast(s_player_pos, -Vector3.up, out hit, 1000.0f, (1 << (int)eLayer.El_Ground) | (1 << (int)eLayer.El_Terrain_Model));
		plane_model.shadow.gameObject.SetActive(on_ground);
		if (on_ground)
			plane_model.shadow.position = hit.point;
	}

	public virtual void StartPositionLerp()
	{
		PlayerPlaneModel plane_model = GetActivePlaneModel();
		if (plane_model)
			StartCoroutine(plane_model.StartPositionLerp());
	}

	public virtual void ResetPlaneRotation()
	{
		m_bank = 0;
		s_player_transform.rotation = m_start_rot;
	}

	/// <summary>
	/// The plane follows the given transform (an animated attacker) until its object goes
	/// inactive or is destroyed, then blends back to its place.
	/// </summary>
	public virtual void SetAnimatedTransform(Transform _animated_transform)
	{
		m_animated_transform = _animated_transform;
	}

	public virtual void SetBulletsSpeedRatio(float _bullets_speed_ratio)
	{
		PlayerPlaneModel plane_model = GetActivePlaneModel();
		if (plane_model)
			plane_model.SetBulletsSpeedRatio(_bullets_speed_ratio);
	}

	// The HUD's weapon buttons show the weapons' state; the layout is GuiSettings.s_buttons_layout.
	public virtual void UpdateSpecialWeaponTextures()
	{
		GuiHud.UpdateGui();
	}

	public virtual void RecalcAllSpecialWeaponTextures(eButtonLayout _buttons_layout)
	{
		UpdateSpecialWeaponTextures();
	}

	// ---- texts and the tutorial ----

	public virtual void ShowInfoText(TextID _text_id)
	{
		if (GuiHud.s_instance)
			GuiHud.s_instance.StartCoroutine(GuiHud.s_instance.ShowInfoText(Localization.Get(_text_id.ToString())));
	}

	public virtual IEnumerator StartTutorialAction(TutorialActionType _action, TextID _text_id)
	{
		if (_action == TutorialActionType.TA_ACTIVATE_FULL_GAME)
		{
			GuiHud.ShowActivateFullGame();
			yield break;
		}
		if (_text_id == TextID.TEXT_NONE || !GuiHud.s_instance)
			yield break;
		GuiHud.s_instance.ShowTutorialText(Localization.Get(_text_id.ToString()));
		yield return new WaitForSeconds(4.0f);
		if (GuiHud.s_instance)
			GuiHud.s_instance.HideTutorialText();
	}

	// ---- inventory and game data ----

	public virtual void SaveInventoryState()
	{
		if (PlayerInventory.s_instance)
			PlayerInventory.s_instance.SaveState();
		// Only the active plane has loaded its saved slots; the others keep theirs as saved.
		if (GetActivePlaneModel())
			GetActivePlaneModel().SaveState();
		PlayerPrefs.Save();
	}

	public virtual void ClearInventorySavedState()
	{
		if (PlayerInventory.s_instance)
			PlayerInventory.s_instance.ClearSavedState();
		foreach (PlayerPlaneModel plane_model in plane_models_list)
			if (plane_model)
				plane_model.ClearSavedState();
	}

	public virtual void UpdateFromGameData()
	{
		foreach (PlayerPlaneModel plane_model in plane_models_list)
		{
			GameDataItem item = plane_model ? GameDataWrapper.GetItem(plane_model.plane_type.ToString()) : null;
			if (item != null)
				plane_model.Deserialize(item);
		}
	}

	public virtual void UploadGameData()
	{
		foreach (PlayerPlaneModel plane_model in plane_models_list)
			if (plane_model)
				GameDataWrapper.SaveItem("Airplanes", plane_model.Serialize());
	}

	/// <summary>
	/// The older shop's purchases: slot 1 rockets, 2 bombs, 3 turret, 4 lives, 5 wingman.
	/// </summary>
	public virtual void UpdateWeaponsFromShop(int _weapon_slot, int _weapon_update)
	{
		var stats = Stats.GetGlobalStats();
		switch (_weapon_slot)
		{
		case 1: stats.updates_rockets = _weapon_update; break;
		case 2: stats.updates_bombs = _weapon_update; break;
		case 3: stats.updates_turret = _weapon_update; break;
		case 4: stats.updates_lifes = _weapon_update; break;
		case 5: stats.updates_wingman1 = _weapon_update; break;
		}
		Stats.SaveGlobalStats();
		OnWeaponUpgrade();
	}
}
