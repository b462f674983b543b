/*
 * Static helpers for a Unity game: they map a virtual layout 320 units wide and 480 tall onto the
 * real screen, track touch input from frame to frame, read an Android secondary touchpad or the
 * keyboard as a joypad, and supply a persistent device ID and the package name. Every GuiRect
 * variant shares one cached layout width, which GetGuiMaxSizeX computes on first use and
 * SetWideGui can override. Touch state lives in static fields. UpdateTouches should run once per
 * frame before GetTouchBegan, LockFingerId and the tap queries read that frame's results, and
 * UpdateMovingTouch keeps following the dragging finger. InitTouch resets all of this state at
 * startup.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlatformUtils : MonoBehaviour
{
	/// <summary>
	/// Width in pixels of the 320-unit layout column, used as a cache. The starting 320 is
	/// overwritten on the first GetGuiMaxSizeX call.
	/// </summary>
	private static int s_gui_max_size_x = 320;
	private static bool s_gui_max_size_x_resolved = false;

	public static bool RennetixVersion { get { return true; } }

	public static bool IsStandalone() { return false; }

	public static bool IsPortraitLandsapeChangeAllowed() { return true; }

	public static bool IsPerformanceOptionAvailable() { return true; }

	public static bool IsOnlineScoreAvailable() { return true; }

	public static bool IsIPhoneOrIPad() { return false; }

	public static bool IsIPhone() { return false; }

	public static bool IsLandscape() { return (Screen.width > Screen.height); }

	public static int GetScreenWidth() { return Screen.width; }

	public static int GetScreenHeight() { return Screen.height; }

	private static bool s_rennetix_version_resolved = false;
	private static bool s_rennetix_version = false;

	private static bool s_is_ipad_resolved = false;
	private static bool s_is_ipad = false;

	public static bool IsiPad() 
	{ 
		if (!s_is_ipad_resolved) 
		{
			// Matches a 3:4 portrait screen wider than 600 pixels, for example 768x1024 (ratio
			// 0.75). The result is cached, so a later rotation does not recompute it.
			s_is_ipad = (Screen.width > 600) && (Mathf.Abs(1.0f * Screen.width / Screen.height - 0.75f) < 0.01f);
			s_is_ipad_resolved = true;
		}
		return s_is_ipad; 
	}

	public static bool IsAndroid() { return true; }

	public static int GetGuiMaxSizeX() 
	{
		if (s_gui_max_size_x_resolved)
			return s_gui_max_size_x;

		// The full screen width is the result only when none of the branches below applies.
		s_gui_max_size_x = PlatformUtils.GetScreenWidth();

		if (IsLandscape()) {
			// Landscape fits the column to the screen height in integer arithmetic, for example a
			// height of 1080 gives 1080*320/480 = 720.
			s_gui_max_size_x = PlatformUtils.GetScreenHeight() * 320 / 480;
		}
		else if (IsAndroid()) {
			if (PlatformUtils.GetScreenWidth() > 512) {
				// On wide portrait screens the column is two thirds of the width, but at least
				// 512. For a width of 1080: 1080*512/768 = 720.
				s_gui_max_size_x = Mathf.Max(512, PlatformUtils.GetScreenWidth() * 512 / 768);
			} else {
				// On narrow portrait screens the column is limited by the height-derived width and
				// by the screen width itself.
				s_gui_max_size_x = Mathf.Min(PlatformUtils.GetScreenHeight() * 320 / 480, PlatformUtils.GetScreenWidth());
			}
		}
		else if (PlatformUtils.IsiPad()) {
			s_gui_max_size_x = Mathf.Max(512, PlatformUtils.GetScreenWidth() * 512 / 768);
		}
		
		s_gui_max_size_x_resolved = true;
		return s_gui_max_size_x; 
	}

	public static void SetWideGui(bool _wide) {
		if (_wide) {
			// The column is sized so that a 16:9 band fits. On 1920x1080 this gives min(720,
			// 1920*320/480*9/16 = 720) = 720. The width is set directly and marked resolved, so
			// GetGuiMaxSizeX returns it unchanged.
			s_gui_max_size_x = Mathf.Min(PlatformUtils.GetScreenHeight() * 320 / 480, PlatformUtils.GetScreenWidth() * 320/480 * 9/16);
			s_gui_max_size_x_resolved = true;
		}
		else {
			// Clearing the flag makes GetGuiMaxSizeX run its normal rules again, which restores
			// the non-wide width.
			s_gui_max_size_x_resolved = false;
			GetGuiMaxSizeX();
		}
	}

	public static bool IsGuiScaled() 
	{
		return (GetScreenWidth() != GetGuiMaxSizeX());
	}

	private static float s_gui_offset_y = 0;

	public static  bool GuiAdsOffset() 
	{
		// The offset is cleared first so that GuiRect measures the top of the layout without any
		// earlier shift.
		s_gui_offset_y = 0;
		float guiRectTop = PlatformUtils.GuiRect(0.0f, 0.0f, 1, 1).y;
		
		// If the space above the layout is under 4.5% of the screen height, nothing is moved and
		// false is returned. Otherwise every GuiRect result is pushed down by that 4.5%.
		if (guiRectTop < GetScreenHeight() * 0.045f) {
			return false;
		}
		
		s_gui_offset_y = GetScreenHeight() * 0.045f;
		return true;
	}

	public static void SetGuiOffsetY(float _offset_y) {
		s_gui_offset_y = _offset_y;
	}
	
	public static void GuiAdsOffsetReset() {
		s_gui_offset_y = 0;
	}

	public static Rect GuiRect(Rect _rect) {
		return GuiRect(_rect.x, _rect.y, _rect.width, _rect.height);
	}
	
	/// <summary>
	/// Each unit scales by width/320, and the 320x480 area is centered on the screen. Example: for
	/// a 1080x1920 portrait screen the width is 720, so mult = 2.25 and the offsets are (180, 420).
	/// The rect (0,0,320,480) then becomes (180, 420, 720, 1080).
	/// </summary>
	public static Rect GuiRect(float _x, float _y, float _width, float _height) 
	{
		float max_size_x = GetGuiMaxSizeX();
		float max_size_y = max_size_x * 1.5f;
		float mult = max_size_x * s_inv_320;

		float offset_x = (GetScreenWidth() - max_size_x) * 0.5f;
		float offset_y = (GetScreenHeight() - max_size_y) * 0.5f;

		return new Rect(offset_x + _x*mult, offset_y + s_gui_offset_y + _y*mult, _width*mult, _height*mult);
	}

	public static Rect GuiRectWide(float _x, float _y, float _width, float _height) 
	{
		// The width is recomputed with the wide formula on every call and does not use the cached
		// value.
		float max_size_x = Mathf.Min(GetScreenHeight() * 320 / 480, GetScreenWidth() * 320/480 * 9/16);
		float max_size_y = max_size_x * 1.5f;
		float mult = max_size_x * s_inv_320;

		// Centers a band that is 16/9 times the layout height. With a layout height of 1080 the
		// band is 1920 wide, so offset_x = 0 on a 1920-wide screen.
		float offset_x = (GetScreenWidth() - 16.0f*max_size_y/9.0f) * 0.5f;
		float offset_y = (GetScreenHeight() - max_size_y) * 0.5f;

		return new Rect(offset_x + _x*mult, offset_y + s_gui_offset_y + _y*mult, _width*mult, _height*mult);
	}

	//inverse
	public static float GetGuiInvYPos(float _y) 
	{
		// Returns the layout unit whose GuiRect y lands at the pixel _y*H/480. This is the
		// relation in the comment below, solved for the unknown.
		float max_size_x = GetGuiMaxSizeX();
		float max_size_y = max_size_x * 1.5f;
		float mult = max_size_x * s_inv_320;
		
		float offset_y = (GetScreenHeight() - max_size_y) * 0.5f;

		// y*GetScreenHeight()/480.0f = offset_y + _y*mult
		return (_y*GetScreenHeight()/480.0f - offset_y) / mult;
	}

	//inverse
	public static float GetGuiInvYPosWide(float _y) 
	{
		float max_size_x = Mathf.Min(GetScreenHeight() * 320 / 480, GetScreenWidth() * 320/480 * 9/16);
		float max_size_y = max_size_x * 1.5f;
		float mult = max_size_x * s_inv_320;
		
		// The wide version uses the smaller of the screen height and width*9/16 as its reference
		// height, both for the offset and for the 480 scale.
		float offset_y = (Mathf.Min((float)GetScreenHeight(), GetScreenWidth()*9.0f/16.0f) - max_size_y) * 0.5f;

		// y*Mathf.Min(GetScreenHeight(), GetScreenWidth()*9/16)/480.0f = offset_y + _y*mult
		return (_y*Mathf.Min((float)GetScreenHeight(), GetScreenWidth()*9.0f/16.0f)/480.0f - offset_y) / mult;
	}

	/// <summary>
	/// The rect keeps its pixel size and is placed so that its center matches the center of the
	/// scaled rect. When the scale is below 1 it falls back to a fully scaled GuiRect.
	/// </summary>
	public static Rect GuiRectNS(float _x, float _y, float _width, float _height) 
	{
		float max_size_x = PlatformUtils.GetGuiMaxSizeX();
		float max_size_y = max_size_x * 1.5f;
		float mult = max_size_x * s_inv_320;

		if (mult < 1.0d) {
			return GuiRect(_x, _y, _width, _height);
		}

		float offset_x = (PlatformUtils.GetScreenWidth() - max_size_x) * 0.5f;
		float offset_y = (PlatformUtils.GetScreenHeight() - max_size_y) * 0.5f;

		// Adding half of the size growth centers the rect. With mult 2.25 and width 100, x moves
		// right by 0.5*100*1.25 = 62.5.
		return new Rect(offset_x + _x*mult + 0.5f*_width*(mult-1.0f), 
		                offset_y + s_gui_offset_y + _y*mult + 0.5f*_height*(mult-1.0f), 
		                _width, 
		                _height);
	}
	
	public static Rect GuiRectFull() 
	{
		return new Rect(0, 0, GetScreenWidth(), GetScreenHeight());
	}
	
	public static Rect GuiRectFullY(float _x, float _y, float _width, float _height) 
	{
		float max_size_x = GetGuiMaxSizeX();
		// Vertical positions scale by screen height/480 from the top (offset_y is 0). The width
		// and height still scale by mult_x, so shapes keep their proportions.
		float max_size_y = GetScreenHeight()*320 / 480;
		float mult_x = max_size_x * s_inv_320;
		float mult_y = max_size_y * s_inv_320;
		
		float offset_x = (GetScreenWidth() - max_size_x) * 0.5f;
		float offset_y = 0;

		return new Rect(offset_x + _x*mult_x, offset_y + s_gui_offset_y + _y*mult_y, _width*mult_x, _height*mult_x);
	}

	public static void EnableScreenSaver(bool _enable) 
	{
		iPhoneSettings.screenCanDarken = _enable;
	}

	public static void SetGameObjectStatic(GameObject game_obj, bool _static) {
		game_obj.isStatic = _static;
	}

	public static bool GetAccelerationInput(ref Vector3 _acc_input) 
	{
		// Only Android fills the reference. Other platforms return false and leave it unchanged.
		if (Application.platform == RuntimePlatform.Android) 
		{ 
			_acc_input = Input.acceleration;
			return true;
		}

		return false;
	}

	public static void FileWriteAllBytes(string file_path, byte[] bytes_data) {
		System.IO.File.WriteAllBytes(file_path, bytes_data);
	}

	public static bool GetTouchBegan() {
		if ((Application.platform == RuntimePlatform.Android)) {
			return s_touch_began_finger_id != -1;
		}
		else {
			// Without touch hardware, a left mouse press in this frame counts as a touch start.
			if (Input.GetMouseButtonDown(0)) {
				return true;
			}
		}
		
		return false;
	}
	
	public static bool GetTouchBeganFromWeaponButton() {
		if ((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer)) {
			return s_touch_began_from_weapon_button_finger_id != -1;
		}
		else {
			return false;
		}
	}
	
	public static bool GetTouchLocked() {
		if ((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer)) {
			return (s_touch_began_finger_id != -1) && (s_touch_began_finger_id == s_locked_finger_id);
		}
		else {
			return false;
		}
	}

	public static void UpdateTouches() {
		
		// The touch-start results are cleared every frame, so they last only for the frame in
		// which they were detected.
		s_touch_began_finger_id = -1;
		s_touch_began_from_weapon_button_finger_id = -1;
		
		if ((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer)) {
			
			s_double_tap = false;
			s_second_tap = false;
			
			int touch_count = Input.touchCount;
			
			// With no fingers down, the moving and locked fingers are released, even if their
			// Ended phase was not seen.
			if (touch_count == 0) {
				s_moving_finger_id = -1;
				s_locked_finger_id = -1;
			}
			
			for (int i = 0; i < touch_count; ++i)
			{
				Touch touch = Input.GetTouch(i);
				
				if (touch.phase == TouchPhase.Began) {
					
					// A second start within 0.5 seconds by the same finger ID as the previous
					// start counts as a double tap.
					if ((s_double_tap_timer < 0.5f) && (touch.fingerId == s_double_tap_finger_id)) {
						s_double_tap = true;
					}
					
					// A new finger starting while a different finger is already dragging is
					// reported as a second tap.
					if ((s_moving_finger_id != -1) && (touch.fingerId != s_moving_finger_id)) {
						s_second_tap = true;
					}
					
					// Only the first finger to start in a frame is recorded as the touch start.
					if (s_touch_began_finger_id == -1) {
						s_touch_began_pos = touch.position;
						s_touch_began_finger_id = touch.fingerId;
						s_double_tap_finger_id = touch.fingerId;
						
						// The timer restarts only after the 0.5-second window has passed, so a
						// quick second tap is measured from the first tap.
						if (s_double_tap_timer > 0.5f) {
							s_double_tap_timer = 0.0f;
						}
					}
				}
				
				// The locked finger is released when it lifts, is canceled, or moves more than the
				// weapon-button radius from where it started (the squared distance is compared
				// with s_weapon_button_size_sq).
				if ((touch.fingerId == s_locked_finger_id) && 
				    ((touch.phase == TouchPhase.Canceled) || (touch.phase == TouchPhase.Ended) || 
					 ((touch.phase == TouchPhase.Moved) && ((touch.position - s_touch_began_pos).sqrMagnitude > s_weapon_button_size_sq) )) )
				{ 
					// A locked finger that leaves the button as the only touch, while no other
					// finger started or is dragging, is reported as a drag that began from the
					// weapon button. Its position becomes the new start point.
					if ((s_touch_began_finger_id == -1) && (s_moving_finger_id == -1) && (touch_count == 1) && (touch.phase == TouchPhase.Moved)) {
						s_touch_began_pos = touch.position;
						s_touch_began_from_weapon_button_finger_id = touch.fingerId;
					}
					
					s_locked_finger_id = -1;
				}
			}
			
			// Unscaled time is used so that the tap timer keeps running when the game's time scale
			// is changed.
			s_double_tap_timer += Time.unscaledDeltaTime;
		}
		else {
			if (Input.GetMouseButtonDown(0)) {
				s_touch_began_pos = Input.mousePosition;
			}
		}		
	}
	
	public static void UpdateMovingTouch() {
		
		if ((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer)) {
			int touch_count = Input.touchCount;
			
			for (int i = 0; i < touch_count; ++i)
			{
				Touch touch = Input.GetTouch(i);
				
				// The first active touch that is not locked to the weapon button is adopted as the
				// dragging finger.
				if ((s_moving_finger_id == -1) && (touch.phase != TouchPhase.Ended) && (touch.phase != TouchPhase.Canceled) && (touch.fingerId != s_locked_finger_id)) {
					s_moving_finger_id = touch.fingerId;
				}
				
				if (touch.fingerId == s_moving_finger_id) {
					if ((touch.phase == TouchPhase.Ended) || (touch.phase == TouchPhase.Canceled)) {
						s_moving_finger_id = -1;
					}
					else {
						s_moving_touch_pos = touch.position;
					}
					// The loop stops once the dragging finger is handled, so other touches do not
					// change the drag.
					break;
				}
			}
		}
		else {
			s_moving_touch_pos = Input.mousePosition;
		}		
	}
	
	public static int GetTouchFingerId() {
		if (Application.platform == RuntimePlatform.Android) 
		{ 
			return s_moving_finger_id;
		}
		else {
			// Without touch hardware, finger ID 0 stands for a held left mouse button, and -1
			// means nothing is pressed.
			return Input.GetMouseButton(0) ? 0 : -1;
		}
	}
	
	private static float s_double_tap_timer = 0.0f;
	private static bool s_double_tap = false;
	private static bool s_second_tap = false;
	private static int s_double_tap_finger_id = -1;
	
	public static IEnumerator WaitDoubleTap() 
	{
		if (Application.platform == RuntimePlatform.Android) { 
			// Outside Android the coroutine ends at once. On Android it waits frame by frame until
			// a double tap happens or 0.5 seconds have passed since the last timer restart.
			while ((s_double_tap_timer < 0.5) && !s_double_tap) {
				yield return 0;
			}
		}
	}
	
	public static void ClearDoubleTapTimer() {
		// Pushing the timer past the 0.5-second window blocks a double tap until a new touch start
		// restarts the timer.
		s_double_tap_timer = 1.0f;
	}
	
	public static Vector2 GetMovingTouchPos() {
		return s_moving_touch_pos;
	}
	
	public static Vector2 GetMoving2TouchPos() {
		return s_moving_2_touch_pos;
	}
	
	public static void LockFingerId() {
		// Uses the finger that started this frame, so it must be called after UpdateTouches and in
		// the same frame. A finger locked here is ignored by UpdateMovingTouch.
		s_locked_finger_id = s_touch_began_finger_id;
		s_second_tap = false;
	}
	
	public static Vector2 GetBeganTouchPos () {
		return s_touch_began_pos;
	}
	
	public static Vector2 GetBegan2TouchPos () {
		return s_touch_2_began_pos;
	}
	
	private static Vector2 s_touch_began_pos = Vector2.zero;
	private static int s_touch_began_finger_id = -1;
	private static int s_locked_finger_id = -1;
	private static int s_moving_finger_id = -1;
	private static int s_touch_began_from_weapon_button_finger_id = -1;

	/// <summary>
	/// Until a drag is seen, the drag position defaults to (160, 20).
	/// </summary>
	private static Vector2 s_moving_touch_pos = new Vector2(160, 20);
	
	private static float s_inv_320 = 1.0f/320.0f;

	private static Vector2 s_touch_2_began_pos = Vector2.zero;
	private static int s_touch_2_began_finger_id = -1;
	private static int s_moving_2_finger_id = -1;
	private static Vector2 s_moving_2_touch_pos = new Vector2(160, 20);
	
	/// <summary>
	/// Squared radius in pixels that a locked finger may move before it is released. The default is
	/// 50 pixels.
	/// </summary>
	private static float s_weapon_button_size_sq = 50f*50f;

	public static void TouchInternalReset() 
	{
		s_touch_began_pos = Vector2.zero; 
		s_touch_began_finger_id = -1;
		s_touch_began_from_weapon_button_finger_id = -1;
		s_locked_finger_id = -1;
		s_moving_finger_id = -1;
		
		s_double_tap_timer = 0.0f;
		s_double_tap = false;
		s_double_tap_finger_id = -1;
		s_second_tap = false;

		s_touch_2_began_pos = Vector2.zero;
		s_touch_2_began_finger_id = -1;
		s_moving_2_finger_id = -1;
	}

	public static void InitTouch() {
		TouchInternalReset();
		s_moving_touch_pos = new Vector2(160, 20);
		s_moving_2_touch_pos = new Vector2(160, 20);

		if (PlatformUtils.IsIPhone()) {
			// Scales the radius to 30 pixels per 320 of screen width, for example 640 gives 60 and
			// then 3600 once squared. IsIPhone returns false here, so the 50-pixel default is
			// kept.
			s_weapon_button_size_sq = PlatformUtils.GetScreenWidth() * 30.0f/320.0f;
			s_weapon_button_size_sq *= s_weapon_button_size_sq;
		}
	}

	public static bool TouchCompilerWarning() 
	{
		return 
			s_touch_began_finger_id==-1 &&
			s_moving_finger_id==-1 &&
			s_locked_finger_id==-1 &&
			s_touch_began_from_weapon_button_finger_id==-1 &&
			s_double_tap_timer==0 &&
			s_double_tap &&
			s_double_tap_finger_id==-1 && 
		
			s_touch_2_began_finger_id==-1 &&
			s_moving_2_finger_id==-1 &&
			s_second_tap;
	}

	private static bool s_secondary_touch_pad_visible = false;

	public static bool IsSecondaryTouchPadVisible() {
		return s_secondary_touch_pad_visible;
	}

	public static bool GetSecondaryTouchJoypadLeft(ref Vector3 _joypad_pos) 
	{
		if (Application.platform == RuntimePlatform.Android) 
		{
			// Reads the Android secondary touch surface. The first active touch with x below 450
			// is used as the joystick.
			int count = AndroidInput.touchCountSecondary;
			for (int i = 0; i < count; ++i) 
			{ 
				Touch touch = AndroidInput.GetSecondaryTouch(i);
				
				if ((touch.phase != TouchPhase.Canceled) && (touch.phase != TouchPhase.Ended))
				{ 
					if (touch.position.x < (480-30)) {
						// x is clamped to 360 and centered on 180, and y is centered on 180 and
						// inverted. Both axes are divided by 180. A touch at (270, 90) gives (0.5,
						// 0, 0.5), which is within unit length, and becomes (0.85, 0, 0.85) after
						// the 1.7 scale.
						_joypad_pos.x = (Mathf.Min(touch.position.x, (480-120)) - (480-120)/2)*(1.0f/180);
						_joypad_pos.y = 0;
						_joypad_pos.z = -(touch.position.y - 180f)*(1.0f/180);
						
						if (_joypad_pos.sqrMagnitude > 1)
							_joypad_pos.Normalize();

						_joypad_pos *= 1.7f;
						
						return true;
					}
				}
			}

			Vector3 keyboardpad;
			keyboardpad.x = Input.GetAxisRaw("Horizontal");
			keyboardpad.y = 0.0f;
			keyboardpad.z = Input.GetAxisRaw("Vertical");
			// Keyboard axes act as a fallback with a 0.01 dead zone. They are clamped to unit
			// length but not scaled by 1.7.
			if (Mathf.Abs(keyboardpad.x) > 0.01 || Mathf.Abs(keyboardpad.z) > 0.01)
			{
				if (keyboardpad.sqrMagnitude > 1)
					keyboardpad.Normalize();
				_joypad_pos = keyboardpad;
				return true;
			}
		}	

		return false;
	}

	public static IEnumerator CheckSecondaryTouchPad() 
	{
		if ((Application.platform == RuntimePlatform.Android) && AndroidInput.secondaryTouchEnabled) 
		{ 
			AndroidJavaObject currentConfig = null;

			using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
			{
				AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
				// The Android Configuration object is fetched once, and the loop below reads
				// navigationHidden from that same object.
				currentConfig = activity.Call<AndroidJavaObject>("getResources").Call<AndroidJavaObject>("getConfiguration");
			}
			
			// The loop never ends by itself. It updates the visibility flag once per second until
			// the coroutine is stopped.
			while (true) 
			{
				int nav = currentConfig.Get<int>("navigationHidden");
				s_secondary_touch_pad_visible = (nav == NAVIGATIONHIDDEN_NO);
				yield return new WaitForSeconds(1.0f);
			}
		}
	}

	private const int NAVIGATIONHIDDEN_UNDEFINED					= 0;
	private const int NAVIGATIONHIDDEN_NO							= 1;
	private const int NAVIGATIONHIDDEN_YES							= 2;

	public static bool GetTouchDoubleTap() {
		
		if (Application.platform == RuntimePlatform.Android) {
			// Pressing either Shift key counts as a double tap on Android.
			return s_double_tap || Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift);
		}

		return false;
	}	

	public static bool GetTouchSecondTap() {
		if (Application.platform == RuntimePlatform.Android) {
			return s_second_tap || Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift);
		}
		
		return false;
	}

	public static void AdjustScreenOrientation() {
	}
	
	public static void LoadingBarShow() {
	}
	
	public static void LoadingBarHide() {
	}

	private static string s_device_id = string.Empty;

	public static string GetDeviceID() {

		if (s_device_id == string.Empty) {
			// The ID is kept in memory after the first call and stored in ObscuredPrefs, so it
			// stays the same across launches.
			if (ObscuredPrefs.HasKey("lanvora_device_id")) {
				s_device_id = ObscuredPrefs.GetString("lanvora_device_id");
			} else {
				s_device_id = string.Empty;
				byte[] device_id = new byte[32];
				
				// Sixteen random bytes become two uppercase hex digits each, which gives a
				// 32-character ID. The 64-character limit below does not shorten it.
				for (int i = 0; i < 16; ++i) {
					device_id[i] = (byte)UnityEngine.Random.Range(0, 255);
					s_device_id += device_id[i].ToString("X").PadLeft(2, '0');
				}
				
				s_device_id = s_device_id.Substring(0, Mathf.Min(s_device_id.Length, 64));

				ObscuredPrefs.SetString("lanvora_device_id", s_device_id);
			}
		}

		return s_device_id;
	}

	private static string s_package_name = string.Empty;

	public static string GetPackageName() {
		if (String.IsNullOrEmpty(s_package_name)) {
			// "none" is stored before the Java calls. If they fail, that value stays cached, and
			// later calls return it without trying again.
			s_package_name = "none";
			// Attaches the calling thread to the Java VM so the JNI calls below also work when
			// called from a thread other than Unity's main thread.
			AndroidJNI.AttachCurrentThread();
			using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
			{
				using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity")) {
					s_package_name = activity.Call<string>("getPackageName");
				}
			}
		}
		return s_package_name;
	}
}
