/// <summary>
/// An item in a machine's lineup, with its owned count and first-draw flag.
/// </summary>
[System.Serializable]
public class Item
{
	public string Name;
	public string SpriteName;
	public RarityType Rarity;
	public int HaveQty;
	public bool IsFirstLook;
}
