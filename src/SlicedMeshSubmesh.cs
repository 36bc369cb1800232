/// <summary>
/// Submesh roles: the default surface and the cut face.
/// </summary>
public enum SlicedMeshSubmesh
{
	Default,
	CutFace
}
