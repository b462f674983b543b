// Stand-ins for NGUI's layout parts: UIPanel, UITable, UIScrollView, UICenterOnChild. Nothing is
// drawn or laid out here: Reposition and ResetPosition move nothing (rows keep the positions their
// scripts gave them), and CenterOn keeps only which object is centred.
using UnityEngine;

public partial class UIPanel : MonoBehaviour
{
}

public partial class UITable : MonoBehaviour
{
	public void Reposition() { }
}

public partial class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { }
}

public partial class UICenterOnChild : MonoBehaviour
{
	private GameObject m_centered_object;

	public GameObject centeredObject { get { return m_centered_object; } }

	public void CenterOn(Transform target) { m_centered_object = target ? target.gameObject : null; }
}
