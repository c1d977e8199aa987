/// <summary>
/// The excavator's skins, as stored in ProfileData.currentSkin and indexing GameStateManager.skins;
/// YELLOW is the default skin and always unlocked.
/// </summary>
public enum ObjectSkinType
{
	YELLOW = 0,
	BLACK = 1
}
