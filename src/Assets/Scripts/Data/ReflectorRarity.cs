/// <summary>
/// レア度 (N から順に高い)
/// </summary>
public enum ReflectorRarity
{
	NONE = 0,
	N = 1,
	R = 2,
	SR = 3,
	WR = 4,
}
