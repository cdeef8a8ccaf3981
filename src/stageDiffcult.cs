/// <summary>
/// Sub-stages 1, 2 and 3 are played as EASY, NORMAL and HARD. FREE_STAGE is sub-stage 99, which
/// TimeManager never counts down.
/// </summary>
public enum stageDiffcult
{
	EASY = 1,
	NORMAL = 2,
	HARD = 3,
	FREE_STAGE = 99,
}
