/*
 * Shows the player's plane in the GUI by rendering a dedicated camera into its target texture.
 * Static Activate, Deactivate and DrawAirplane all go through s_instance and do nothing until
 * Awake has stored it. Activate first moves the object to the player's x and z, unless the main
 * menu is loaded. On repaint events, DrawAirplane updates bullets and the active plane model
 * before rendering and drawing the texture.
 */
using System;
using UnityEngine;

[Serializable]
public class gui_airplane : MonoBehaviour
{
    public GUISkin mySkin;

    public Camera airplane_camera;

    [NonSerialized]
    public static gui_airplane s_instance;

    // Use this for initialization
    public virtual void Awake()
    {
        // The instance is stored before the object hides itself, so the static calls can still
        // reach and reactivate it.
        s_instance = this;
        base.gameObject.SetActive(false);
    }

    public static void Activate()
    {
        if (!s_instance)
            return;

        if (!Missions.IsMainMenuLoaded())
        {
            float z = player_controller.s_player_transform.position.z;
            Vector3 position = s_instance.transform.position;
            // Only z and then x are copied from the player; the object's own y is kept.
            position.z = z;
            s_instance.transform.position = position;

            float x = player_controller.s_player_transform.position.x;
            position = s_instance.transform.position;
            position.x = x;
            s_instance.transform.position = position;
        }
        s_instance.gameObject.SetActive(true);
    }


    public static void Deactivate()
    {
        if (!s_instance)
            return;

        s_instance.gameObject.SetActive(false);
    }

    public static void DrawAirplane(Rect _rect)
    {
        if (!s_instance)
            return;

        s_instance.DrawAirplaneInternal(_rect);
    }

    private void DrawAirplaneInternal(Rect _rect)
    {
        // Layout and input events are skipped, so the updates and the camera render run once per
        // drawn GUI frame.
        if (!gameObject.activeInHierarchy || Event.current.type != EventType.Repaint) return;

        // The updates run before Render so the camera captures the current state.
        BulletsManager.UpdateInternalAll();
        player_controller.s_instance.GetActivePlaneModel().UpdateInternal();

        if (!airplane_camera || !airplane_camera.targetTexture) return;

        airplane_camera.Render();

        GUI.skin = mySkin;
        GUI.DrawTexture(_rect, airplane_camera.targetTexture);
    }
}
