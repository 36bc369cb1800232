/// <summary>
/// Contract for objects that expose a readable and writable integer `bin`.
/// </summary>
public interface IBinSortable
{
	int bin
	{
		get;
		set;
	}
}
