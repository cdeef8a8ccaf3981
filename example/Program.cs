using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does what Unity does when the gameplay scene opens. It builds the scene's objects
/// with their inspector values, lets the stage select panel (game mode) load stage 1, sub-stage 1
/// and start the round, then runs frames. The player's water is on; each water missile that flies
/// is delivered to the nearest burning fire's trigger, as physics would, until the round is over:
/// cleared when the mission fires are out, or lost when the player is down or the time is up.
/// Then it prints what the game recorded.
/// The save folder is the first argument, or "SaveData" beside the program.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Application.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "SaveData");
		Directory.CreateDirectory(Application.persistentDataPath);

		PlayerScene scene = PlayerScene.Gameplay(1, 1);
		UserInfoManager user = MonoSingleton<UserInfoManager>.instance;
		int startExp = user.GetUserExp();
		int startScore = user.GetUserScore();

		scene.playerCamera.Tap();
		for (int frame = 0; frame < 6000 && scene.game.IsGameStart(); frame++)
		{
			FireObject fire = Nearest(scene.player.transform.position);
			if (fire == null)
				break;
			string name = fire.name;
			scene.player.transform.LookAt(fire.transform.position);
			foreach (WaterMissile missile in UnityEngine.Object.FindObjectsOfType(typeof(WaterMissile)))
			{
				UnityEngine.Object[] shown = UnityEngine.Object.FindObjectsOfType(typeof(UILabel));
				fire.gameObject.SendMessage("OnTriggerEnter", missile.GetComponent<Collider>());
				UnityEngine.Object.Destroy(missile.gameObject);
				foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
				{
					if (Array.IndexOf(shown, label) < 0)
						Console.WriteLine("{0} hit, shows \"{1}\"", name, label.text);
				}
			}
			Host.Frame(0.05f);
			if (fire == null)
				Console.WriteLine("{0} is out: round coins {1}, saved coins {2}", name, scene.game.GetCoin(), user.GetUserCoin());
		}

		Console.WriteLine("Fires left: {0}", UnityEngine.Object.FindObjectsOfType(typeof(FireObject)).Length);
		Console.WriteLine("Round coins: {0}, score: {1}, exp: {2}", scene.game.GetCoin(), user.GetUserScore() - startScore, user.GetUserExp() - startExp);
		Console.WriteLine("Stage 1 cleared: {0}, sub-stage 1 rank: {1}", user.IsStageClear(1), user.GetSubStageRank(1, 1));
		Console.WriteLine("Recorded exp: {0}, score: {1}, coins: {2}", user.GetUserExp(), user.GetUserScore(), user.GetUserCoin());
	}

	static FireObject Nearest(Vector3 position)
	{
		FireObject nearest = null;
		foreach (FireObject fire in UnityEngine.Object.FindObjectsOfType(typeof(FireObject)))
		{
			if (nearest == null || (fire.transform.position - position).magnitude < (nearest.transform.position - position).magnitude)
				nearest = fire;
		}
		return nearest;
	}
}
