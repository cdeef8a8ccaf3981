using UnityEngine;

/// <summary>
/// The round: starts it, keeps its coin total, and ends it when the player dies or the time runs
/// out (PlayerObject sends OnPlayerDie, TimeManager OnTimeOver), or as a clear when the level's
/// last mission fire goes out (DeployManager sends OnMissionClear).
/// </summary>
public class GameManager : MonoBehaviour {

	private static GameManager _instance;

	public EasyJoystick joystick;
	public GameObject resultPanel;

	private PlayerObject player;
	private bool bGameStart = false;

	private int coin = 0;

	public static GameManager Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = FindObjectOfType(typeof(GameManager)) as GameManager;

				if( _instance == null )
				{
					_instance = new GameObject("GameManager").AddComponent<GameManager>();
				}
			}

			return _instance;
		}
	}

	public PlayerObject GetPlayer()
	{
		return player;
	}

	public void SetPlayer(PlayerObject _player)
	{
		player = _player;
	}

	public void GameStart()
	{
		coin = 0;

		player.StartGame();

		// timeTable holds the limit of each difficulty, sub-stages 1 to 3; any other sub-stage, such
		// as the untimed free stage 99, takes limitTimeForTest.
		TimeManager timeManager = TimeManager.Instance;
		timeManager.Reset();
		int subStage = MonoSingleton<SceneDataManager>.instance.GetSubStage();
		timeManager.SetLimitTime(subStage >= 1 && subStage <= timeManager.timeTable.Length ? timeManager.timeTable[subStage - 1] : timeManager.limitTimeForTest);
		timeManager.StartTimeCheck();

		MonoSingleton<SoundManager>.instance.PlayBGM(SoundManager.BGM_SOUND_TYPE.BGM_INGAME_MUSIC_NORMAL);

		// Only stage plays count; the tutorial's level is no stage play.
		if( Application.loadedLevelName == "gameplay" )
		{
			MonoSingleton<UserInfoManager>.instance.AddPlayCount();
		}

		bGameStart = true;
	}

	public bool IsGameStart()
	{
		return bGameStart;
	}

	void OnPlayerDie()
	{
		GameOver();
	}

	void OnTimeOver()
	{
		GameOver();
	}

	private void GameOver()
	{
		bGameStart = false;

		player.GameOverMotion();
		TimeManager.Instance.StopTimeCheck();
		MonoSingleton<UserInfoManager>.instance.GameOverSave();
		MonoSingleton<StageSelectManager>.instance.ShowResultPanel();
	}

	void OnMissionClear()
	{
		if( !bGameStart || Application.loadedLevelName != "gameplay" )
			return;

		bGameStart = false;

		player.GameClear();
		TimeManager.Instance.StopTimeCheck();
		UserInfoManager userInfo = MonoSingleton<UserInfoManager>.instance;
		SceneDataManager sceneData = MonoSingleton<SceneDataManager>.instance;
		userInfo.DoUnlockStage(sceneData.GetStage());
		// The code has no rank rule beyond 0 meaning not cleared, so a clear gets rank 1.
		userInfo.SaveStageClear(sceneData.GetStage(), sceneData.GetSubStage(), 1);
		userInfo.PerfactSave();
		MonoSingleton<StageSelectManager>.instance.ShowResultPanel();
	}

	public void AddScore(int _score)
	{
		MonoSingleton<UserInfoManager>.instance.AddUserScore(_score);
	}

	public void AddCoin(int _coin)
	{
		coin += _coin;
	}

	public void AddExp(int _exp)
	{
		MonoSingleton<UserInfoManager>.instance.AddUserExp(_exp);
	}

	public int GetCoin()
	{
		return coin;
	}

	public void SystemMessage(string message)
	{
		UISpawnManager.Instance.FlowTextSpawnPlayerHead(message, Color.white);
	}

	/// <summary>
	/// Shatters every active object tagged "Exploder" within radius of pos: it leaves the level.
	/// The direction, force and fragments shape the pieces flying off, which are not drawn here.
	/// </summary>
	public void ExploderObject(Vector3 pos, Vector3 dir, float force, float radius, float a, int fragments)
	{
		foreach( Transform t in FindObjectsOfType(typeof(Transform)) )
		{
			if( t.gameObject.tag == "Exploder" && (ExploderUtils.GetCentroid(t.gameObject) - pos).magnitude <= radius )
			{
				DeployManager.Instance.DeleteObject(t.gameObject);
			}
		}
	}

	public void EventFireStart(GameObject fireObject)
	{
		UISpawnManager.Instance.ShowWarringIcon(fireObject);
	}
}
