/*
 * Cross-fades this object's material between neighbouring lightmap textures, chosen each frame by
 * the parent's rotation about Z.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DynamicAmbientOcclusion : MonoBehaviour
{
  public float rot_speed;

  public float rot_acc;

  public Transform rot_object;

  public int axis_front_right_up;

  public Texture[] lightmap_textures;

  private bool alive;

  private Vector3 rot_axis;

  public DynamicAmbientOcclusion()
  {
    this.rot_speed = 1;
  }

  public virtual void Awake()
  {
  }

  public virtual void Update()
  {
    int lightmap_ix = -1;
    // Requires a parent. Angles over 180 become negative: 270 reads as -90, giving index 16, which
    // clamps to 14.
    float angle_z = this.transform.parent.eulerAngles.z;
    if (!(angle_z <= 180))
      angle_z -= 360f;
    float angle_from_70 = angle_z - 70;
    // Index is a tenth of the degrees below 70, truncated. At z = 20, angle_from_70 is -50 and the index is
    // 5. The clamp to 14 needs at least 15 textures.
    lightmap_ix = (int)(-angle_from_70 * 0.1f);
    lightmap_ix = Mathf.Clamp(lightmap_ix, 0, 14);
    this.renderer.material.SetTexture("_LightMap", this.lightmap_textures[lightmap_ix]);
    // The second map is the next index, or the same one at the top index.
    this.renderer.material.SetTexture("_LightMap2", this.lightmap_textures[lightmap_ix >= 14 ? lightmap_ix : lightmap_ix + 1]);
    // Blend is the fraction of the way through the current 10-degree step: at z = 25 it is 0.5, so
    // alpha is 0.5. Above 70 degrees the remainder is negative and clamps to 0.
    float blend = Mathf.Clamp(-angle_from_70 % 10 * 0.1f, 0f, 1);
    DynamicAmbientOcclusion.print(RuntimeServices.op_Addition("alpha: ", blend.ToString()));
    Color color;
    color = this.renderer.material.color;
    color.a = 1 - blend;
    this.renderer.material.color = color;
  }

  public virtual void Main()
  {
  }
}
