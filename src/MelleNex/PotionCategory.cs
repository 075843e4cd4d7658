namespace MelleNex
{
	/// <summary>
	/// Only one potion of each category can be active at a time; None never blocks another.
	/// </summary>
	public enum PotionCategory
	{
		None,
		Armor,
		Heal,
		Eitr,
		Stamina
	}
}
