/// <summary>
/// In this order it indexes GameManager's base sprites.
/// </summary>
public enum RarityType
{
	CRare,
	BRare,
	ARare,
	SRare,
}
