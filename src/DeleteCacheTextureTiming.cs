/// <summary>
/// Moment at which cached textures may be deleted.
/// </summary>
public enum DeleteCacheTextureTiming
{
	OnAwake,
	OnDestroy,
}
