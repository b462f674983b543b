/// <summary>
/// Values follow declaration order, and Unity serializes enum fields as numbers. Inserting a name
/// shifts every stored value after it.
/// </summary>
public enum TriggerMessage
{
	TM_OnTriggerEnterMy,
	TM_OnDestroyMy,
	TM_OnPathDestroy,
	TM_OnSpawn,
	TM_OnEnable,
	TM_OnRunTrigger,
	TM_OnSpawnedDestroyed
}
