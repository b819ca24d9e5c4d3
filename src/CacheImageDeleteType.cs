/// <summary>
/// When cached images are deleted.
/// </summary>
public enum CacheImageDeleteType
{
	NoDelete,
	ByDate,
	ByAppOnAwake,
	ByAppOnDestroy,
	ByAppAwakeAndQuit,
}
