using UnityEngine;

/// <summary>
/// Frees what the previous scene left loaded: when a mission starts from the menu
/// (CollectResources) and when it is left for the menu (ReleaseResources).
/// </summary>
public class SceneResources
{
	public static void CollectResources() {
		ReleaseResources();
		System.GC.Collect();
	}

	public static void ReleaseResources() {
		Resources.UnloadUnusedAssets();
	}
}
