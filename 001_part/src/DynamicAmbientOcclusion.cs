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
    int num = -1;
    float num1 = (float)this.transform.parent.eulerAngles.z;
    // Maps the parent's z angle from 0..360 to -180..180.
    if (!(num1 <= 180))
      num1 -= 360f;
    float num2 = num1 - 70;
    // Index is a tenth of the degrees below 70, truncated. At z = 20, num2 is -50 and the index is
    // 5. The clamp to 14 needs at least 15 textures.
    num = (int)((float)-num2 * 0.1f);
    num = Mathf.Clamp(num, 0, 14);
    this.renderer.material.SetTexture("_LightMap", this.lightmap_textures[num]);
    this.renderer.material.SetTexture("_LightMap2", this.lightmap_textures[num >= 14 ? num : num + 1]);
    // The fraction within the 10° step sets the blend, e.g. z = 17 gives 0.3 and alpha 0.7.
    float num3 = Mathf.Clamp((float)-num2 % 10 * 0.1f, (float)0, 1);
    DynamicAmbientOcclusion.print(RuntimeServices.op_Addition("alpha: ", num3.ToString()));
    Color color;
    color = this.renderer.material.color;
    color.a = 1 - num3;
    this.renderer.material.color = color;
  }

  public virtual void Main()
  {
  }
}
