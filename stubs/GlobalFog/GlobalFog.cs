// Stand-in for the GlobalFog image effect: a plain component (only enabled is used); nothing is drawn.
using UnityEngine;

public partial class GlobalFog : MonoBehaviour
{
}
