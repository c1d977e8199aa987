namespace AngryBots
{
	/// <summary>
	/// The excavator's layers: 13 on its body and 14 on the parts it carries.
	/// </summary>
	public enum Layers
	{
		cText = 13,
		cText_obj = 14
	}
}
