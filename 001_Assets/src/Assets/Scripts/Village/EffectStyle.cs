/// <summary>
/// Effect.play builds a prefab path from the value's name, e.g. VillageCatch for player 1 loads
/// "Prefabs/Effects/VillageCatch1".
/// </summary>
public enum EffectStyle
{
	VillageCatch,
}
