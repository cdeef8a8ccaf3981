using UnityEngine;

/// <summary>
/// The player model's motion state: standing, hit or dead.
/// </summary>
public class AnimationController : MonoBehaviour {

	public enum CharacterState
	{
		Normal,
		Damaged,
		Die,
	}

	public CharacterState currentState = CharacterState.Normal;

	public void SetState(CharacterState state)
	{
		currentState = state;
	}
}
