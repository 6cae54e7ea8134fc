/*
 * Builds leaderboard rows under a panel from the entries stored in MainConfig. It switches between
 * a short view of the top three rows and an expanded view of up to max rows. On a ShowLeaderboards
 * notification it either spawns the rows or, if there are no entries yet, shows a loader and
 * requests the data again after three seconds. A "more" button swaps its click listener between
 * Expand and Shrink. An extra row for the current user is shown while the user's position lies
 * outside the visible rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class LeaderBoardsUI : MonoBehaviour
{
	[SerializeField] private GameObject descriptions;
	[SerializeField] private GameObject loader;
	[SerializeField] private GameObject leaderBoard;

	public Transform prefab;
	public Transform morePrefab;
	public Transform panel;
	/// <summary>
	/// The number of rows Expand reveals; rows beyond it stay hidden.
	/// </summary>
	public int max;

	/// <summary>
	/// Spawned rows in rank order; rows at index 3 and above are hidden in the short view.
	/// </summary>
	private List<Transform> list = new List<Transform>();
	private Transform more;
	private Transform you;

	private Coroutine leaderboardCoroutine;

	private void Start()
	{
		NotificationCenter.Instance.ShowLeaderboards += ShowLeaderboards;
		NotificationCenter.Instance.PopUpProfile += Shrink;
	}


	public void Show()
	{
		LeaderBoardController.Instance.GetLeaderBoards();
	}


	private void ShowLeaderboards()
	{
		if (MainConfig.Instance.leaderboardsConf.LeaderBoardConfigs == null ||
		    MainConfig.Instance.leaderboardsConf.LeaderBoardConfigs.Length == 0)
		{
			ShowLoader();
			StartRefreshLeaderboardCoroutine();
		}
		else
		{
			SpawnLeaderboards();
		}
	}


	private void ShowLoader()
	{
		leaderBoard.SetActive( false );
		descriptions.SetActive( false );
		loader.SetActive( true );
	}


	private void StartRefreshLeaderboardCoroutine()
	{
		// Stopping any pending coroutine first keeps only one delayed retry queued at a time.
		StopRefreshLeaderboardCoroutine();
		leaderboardCoroutine = StartCoroutine( LeaderboardCoroutine() );
	}


	private void StopRefreshLeaderboardCoroutine()
	{
		if ( Equals( leaderboardCoroutine, null ) == false )
		{
			StopCoroutine( leaderboardCoroutine );
			leaderboardCoroutine = null;
		}
	}


	/// <summary>
	/// Makes a single request. If the next ShowLeaderboards notification still finds no entries,
	/// the loader branch schedules another attempt.
	/// </summary>
	private IEnumerator LeaderboardCoroutine()
	{
		yield return new WaitForSeconds( 3 );
		LeaderBoardController.Instance.GetLeaderBoards();
	}

	private void SpawnLeaderboards()
	{
		int i = 0;

		list.Clear();
		leaderBoard.SetActive( true );
		descriptions.SetActive( true );
		loader.SetActive( false );

		// Destroy takes effect at the end of the frame, so childCount and GetChild stay stable
		// while this loop runs.
		for ( int j = 0; j < panel.childCount; j++ ) Destroy( panel.GetChild( j ).gameObject );

		foreach ( LeaderBoardConfig leaderBoardConfig in MainConfig.Instance.leaderboardsConf.LeaderBoardConfigs )
		{
			Transform item = Instantiate( prefab, panel );
			LeaderBoardComponent lBC = item.GetComponent<LeaderBoardComponent>();
			lBC.SetXP( leaderBoardConfig.victory );
			lBC.SetName( leaderBoardConfig.name );
			// Rank and position both come from list order, so the entries must already arrive
			// sorted.
			lBC.SetPosition( i + 1 );
			lBC.SetRank( i + 1 );
			// The stored position is 1-based, matching i + 1.
			if ( i + 1 == MainConfig.Instance.leaderboardsConf.position ) lBC.Hightlight();
			list.Add( item );

			// Rows after the third are built but stay hidden until Expand.
			if ( i >= 3 ) item.gameObject.SetActive( false );

			i++;
		}

		if ( list.Count > 3 )
		{
			Transform m = Instantiate( morePrefab, panel );
			more = m;
			m.GetComponent<Button>().onClick.AddListener( Expand );
		}

		// Adds a separate row for the user when the list is long, or when the user's position is
		// past both the list and the top three. For example, with 2 entries and position 7 the row
		// is added; with 2 entries and position 2 it is not.
		if ( list.Count > 3 || ( MainConfig.Instance.leaderboardsConf.position > list.Count && MainConfig.Instance.leaderboardsConf.position > 3 ) )
		{
			Transform y = Instantiate( prefab, panel );
			LeaderBoardComponent ylBC = y.GetComponent<LeaderBoardComponent>();
			ylBC.SetXP( ProfileConfig.userProfile.victory );
			ylBC.SetName( ProfileConfig.userProfile.name );
			ylBC.SetRank( MainConfig.Instance.leaderboardsConf.position );
			ylBC.SetPosition( MainConfig.Instance.leaderboardsConf.position );
			you = y;
		}
	}

	public void Expand()
	{
		Debug.Log( "Btn_Expand" );
		int i = 0;

		foreach( Transform t in list )
		{
			if( i == max )
				break;

			if( !t.gameObject.activeSelf )
				t.gameObject.SetActive( true );

			i++;
		}

		// Hides the user's extra row when their position is between 4 and max, since the expanded
		// list already covers it.
		if( MainConfig.Instance.leaderboardsConf.position > 3 && MainConfig.Instance.leaderboardsConf.position <= max && you != null )
			you.gameObject.SetActive( false );

		more.GetComponent<Button>().RemoveAllOnClickListeners();
		more.GetComponent<Button>().onClick.AddListener( Shrink );

		// Toggling the layout group off and on makes it lay out the rows again after their
		// visibility changed.
		VerticalLayoutGroup v = panel.GetComponent<VerticalLayoutGroup>();
		v.enabled = false;
		v.enabled = true;
	}

	/// <summary>
	/// Also runs on PopUpProfile notifications, so it checks more for null, which it is when three
	/// or fewer rows were spawned.
	/// </summary>
	public void Shrink()
	{
		Debug.Log( "Btn_Shrink" );

		int i = 0;
		foreach( Transform t in list )
		{
			if( i >= 3 )
				t.gameObject.SetActive( false );

			i++;
		}

		if( more != null )
		{
			more.GetComponent<Button>().RemoveAllOnClickListeners();
			more.GetComponent<Button>().onClick.AddListener( Expand );
		}

		if( MainConfig.Instance.leaderboardsConf.position > 3 && you != null )
			you.gameObject.SetActive( true );
	}

	private void OnDestroy()
	{
		NotificationCenter.Instance.ShowLeaderboards -= ShowLeaderboards;
		NotificationCenter.Instance.PopUpProfile -= Shrink;
	}
}
