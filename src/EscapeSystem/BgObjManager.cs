/*
 * Keeps the list of background groups, tracks which one is shown, and groups list indices by
 * location. Init rebuilds the list from child BgObjGroup components, picks the shown group, builds
 * locationlist, sets up anchors and loads sprite assets. After that, stage switches go through
 * ActiveStage or EventGroupActive, which hide the current object and show another. nowobj is the
 * shared reference to the shown group's GameObject, the location queries index locationlist by
 * GetLocationName, and IsColl together with IsCollLock gates background raycasts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// 背景オブジェクト管理クラス
	/// </summary>
	[AddComponentMenu( "EscapeSystem/BgObj/Manager/BgObjManager" )]
	public class BgObjManager : MonoBehaviour
	{
		/// <summary>背景グループリスト</summary>
		[SerializeField] private List<BgObjGroup> bggroups = new List<BgObjGroup>();
		/// <summary>背景ロケーションリスト</summary>
		private Dictionary<string, List<int>> locationlist = new Dictionary<string, List<int>>();
		/// <summary>
		/// True while background raycasts are marked busy; see IsColl and IsCollLock.
		/// </summary>
		private bool iscoll;
		private bool iscolllock;
		/// <summary>
		/// GameObject of the currently shown group; null until GetActiveBg, ActiveStage or
		/// FirstEventGroupActive sets it.
		/// </summary>
		private GameObject nowobj;

		#region プロパティ

		/// <summary>BgGroupのリスト</summary>
		public List<BgObjGroup> GroupList
		{
			get
			{
				return bggroups;
			}
		}

		/// <summary>リストの数</summary>
		public int GetGroupListCount
		{
			get
			{
				return ( bggroups.Count );
			}
		}

		/// <summary>ロケーション</summary>
		public Dictionary<string, List<int>> GetLocationList
		{
			get
			{
				return locationlist;
			}
		}

		/// <summary>
		/// Raycast処理中かどうか
		/// </summary>
		public bool IsColl
		{
			get
			{
				return iscoll;
			}

			set
			{
				// While locked, writes are dropped and iscoll keeps the value that the lock
				// forced.
				if ( IsCollLock )
				{
					return;
				}

				iscoll = value;
			}
		}

		/// <summary>
		/// Raycast処理ロック
		/// </summary>
		public bool IsCollLock
		{
			get
			{
				return iscolllock;
			}

			set
			{
				iscolllock = value;
				// Locking forces iscoll true and unlocking forces it false, so after an unlock
				// IsColl must be set again if it is needed.
				iscoll = iscolllock;
			}
		}

		/// <summary>現在の表示名</summary>
		public string GetBgName
		{
			get;
			private set;
		}

		/// <summary>現在のロケーション</summary>
		public string GetLocationName
		{
			get;
			private set;
		}

		/// <summary>
		/// 終了しているかどうか
		/// </summary>
		public bool IsDone
		{
			get;
			private set;
		}

		#endregion

		#region 初期化

		/// <summary>
		/// エディタ用初期化
		/// </summary>
		public void EditorInit()
		{
			Transform cache = transform;

			// Rebuilt from scratch: each Transform that GetAllChildren yields is checked for a
			// BgObjGroup, which is initialized and added once.
			bggroups.Clear();

			// 子オブジェクトにアクセス
			foreach ( Transform obj in cache.GetAllChildren<Transform>( true ) )
			{
				// リストに追加する処理
				AddList( obj );
			}

			GetActiveBg();
		}

		/// <summary>
		/// Active状態の背景を探す
		/// </summary>
		void GetActiveBg()
		{
			// With one or more active groups, the first of them becomes nowobj; with none, the
			// first group is shown and used.
			if ( bggroups.Count( bg => bg.IsActive ) >= 1 )
			{
				nowobj = bggroups.Where( bg => bg.IsActive ).FirstOrDefault().CacheGameObject;
			}
			else
			{
				nowobj = bggroups[ 0 ].CacheGameObject;
				nowobj.SetActive( true );
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <returns></returns>
		public IEnumerator Init()
		{
			Transform cache = transform;

			// The list must exist before locations are grouped and anchors are set up.
			EditorInit();

			InitLocation();

			AnchorInit();

			// スプライトの読み込みが必要なオブジェクトに対して処理
			foreach ( var loads in cache.GetComponentsInChildren<GameExtention.SpriteAssetChange>( true ) )
				{
					// 読み込み
					loads.SpriteAssetLoad();
				}
			yield return null;
		}
		/// <summary>
		/// アンカー初期化
		/// </summary>
		void AnchorInit()
		{
			for ( int i = 0; i < bggroups.Count; i++ )
			{
				bggroups[ i ].AnchorInit();
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="obj">背景オブジェクトの親</param>
		void AddList( Transform obj )
		{
			// BgObjGroupがあるか調べる
			BgObjGroup bggroup = obj.GetComponent<BgObjGroup>();

			if ( bggroup != null )
			{
				// BgGroup初期化
				bggroup.Init();
				// Contains stops a group from being listed twice if it is reached more than once.
				if ( !bggroups.Contains( bggroup ) )
				{
					bggroups.Add( bggroup );
				}
			}
		}
		/// <summary>
		/// 場所初期化
		/// </summary>
		void InitLocation()
		{
			int j = 0;
			// GroupBy keeps the order in which each Location first appears, and j numbers groups
			// continuously across locations. Example: Locations A, A, B give A→[0,1] and B→[2].
			// These numbers equal positions in bggroups only when groups of one Location sit next
			// to each other in the list.
			List<IGrouping<string, BgObjGroup>> grouplist = bggroups.GroupBy( g => g.Location ).ToList();
			foreach ( var group in grouplist )
			{
				List<int> list = new List<int>();
				for ( int i = 0; i < group.ToList().Count; i++ )
				{
					list.Add( j );
					j++;
				}
				if ( !locationlist.ContainsKey( group.Key ) )
				{
					locationlist.Add( group.Key, list );
				}
				else
				{
					locationlist[ group.Key ] = list;
				}
			}

			// string.Empty is passed so that no message is logged; the location then falls back to
			// the first key the dictionary enumerates, replacing any location ActiveStage set
			// earlier.
			SetLocation( string.Empty );
		}
		#endregion

		#region 動作

		/// <summary>
		/// 管轄の場所を返す
		/// </summary>
		/// <returns></returns>
		public List<int> GetLocations()
		{
			// GetLocationName must be a key in locationlist, which SetLocation or ActiveStage
			// provide once the list is built.
			return locationlist[ GetLocationName ];
		}
		/// <summary>
		/// 現在の場所内の最大IDを返す
		/// </summary>
		/// <returns>最大ID</returns>
		public int GetLocationMaxID()
		{
			int count = locationlist[ GetLocationName ].Count;
			// The lists are built in ascending order, so the last entry is the highest id; for
			// example, [3,4,5] gives 5.
			return locationlist[ GetLocationName ][ count - 1 ];
		}
		/// <summary>
		/// 現在の場所内の最小IDを返す
		/// </summary>
		/// <returns>最小ID</returns>
		public int GetLocationMinID()
		{
			return locationlist[ GetLocationName ][ 0 ];
		}
		/// <summary>
		/// 現在の場所内からIDを検索する
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>IDに対応したID</returns>
		public int GetLocationID( int id )
		{
			// id is a position within the current location, not a bggroups index: with [3,4,5], id
			// 1 returns 4.
			return locationlist[ GetLocationName ][ id ];
		}
		/// <summary>
		/// ロケーション切替
		/// </summary>
		/// <param name="key">ロケーションタグ</param>
		public void SetLocation( string key )
		{
			if ( !locationlist.ContainsKey( key ) )
			{
				// 場所がない場合ログ出力
				if ( !string.IsNullOrEmpty( key ) )
				{
					Debug.Log( "[" + key + "]そんな場所はないよー！" );
				}
				// エラーなら最初の値をセット
				foreach ( var keyitem in locationlist.Keys )
				{
					// Takes the first key enumerated and stops; with an empty dictionary
					// GetLocationName is left unchanged.
					GetLocationName = keyitem;
					break;
				}
			}
			else
			{
				GetLocationName = key;
			}
		}
		/// <summary>
		/// 現在のステージIDを返す
		/// </summary>
		/// <returns></returns>
		public int NowStageID()
		{
			// Compares by GameObject; returns 0 both for the first group and when nowobj matches
			// no group.
			for ( int i = 0; i < bggroups.Count; i++ )
			{
				if ( nowobj != null && nowobj == bggroups[ i ].CacheGameObject )
				{
					return i;
				}
			}

			return 0;
		}
		/// <summary>
		/// ステージを有効化する
		/// </summary>
		/// <param name="locationkey">場所</param>
		/// <param name="stagetag">ステージ名</param>
		public void ActiveStage( string locationkey, string stagetag )
		{
			// 最後に有効だった名前を無効に
			if ( nowobj != null )
			{
				// The previous stage is hidden first, so when nothing matches, no stage is shown
				// while nowobj still refers to the hidden one.
				nowobj.SetActive( false );
			}

			// Destroyed or missing entries are removed before the loop runs.
			bggroups.RemoveAll( bggroup => bggroup == null );

			for ( int i = 0; i < bggroups.Count; i++ )
			{
				if ( bggroups[ i ] == null )
				{
					Debug.Log( "i-------------->" + i );
					continue;
				}

				bool isactive = true;
				if ( !string.IsNullOrEmpty( locationkey ) )
				{
					// An empty locationkey matches any location, and the Tag must match either
					// way. Every matching group is shown, and the last one becomes nowobj.
					isactive = bggroups[ i ].Location == locationkey;
				}
				isactive &= bggroups[ i ].Tag == stagetag;

				// アクティブの判定と格納
				bggroups[ i ].CacheGameObject.SetActive( isactive );
				if ( isactive )
				{
					nowobj = bggroups[ i ].CacheGameObject;
					// 場所の切替
					GetLocationName = bggroups[ i ].Location;
					// タグを取得
					GetStageTag( i );
				}
			}
		}
		/// <summary>
		/// ステージを有効化する
		/// </summary>
		/// <param name="stagetag">ステージ名</param>
		public void ActiveStage( string stagetag )
		{
			ActiveStage( string.Empty, stagetag );
		}
		/// <summary>
		/// 特定のグループのオブジェクトをアクティブ
		/// 【シーン、ロケーション】
		/// </summary>
		/// <param name="id">BgGroupのリストID</param>
		public void EventGroupActive( int id )
		{
			if ( nowobj != null )
			{
				// 元のオブジェクトを非表示に
				nowobj.SetActive( false );
			}

			try
			{
				// 次のオブジェクトを表示
				nowobj = bggroups[ id ].CacheGameObject;
				// An out-of-range id is caught and logged; nowobj then still points to the
				// previous object, which is shown again below.
				GetBgName = PublicMethod.StringBuild( bggroups[ id ].Location, "の", bggroups[ id ].Tag );
			}
			catch ( System.Exception e )
			{
				Debug.Log( e.Message );
			}
			if ( nowobj != null )
			{
				nowobj.SetActive( true );
			}
		}
		/// <summary>
		/// 一番最初にアクティブにするオブジェクトをセットする
		/// </summary>
		/// <param name="id">BgGroupのリストID</param>
		public void FirstEventGroupActive( int id )
		{
			foreach ( var bggroup in bggroups )
			{
				if ( bggroup.CacheGameObject.activeSelf )
				{
					bggroup.CacheGameObject.SetActive( false );
				}
			}

			// Every group is hidden above, but a group is shown only when nowobj is still null.
			if ( nowobj == null )
			{
				// 次のオブジェクトを表示
				nowobj = bggroups[ id ].CacheGameObject;
				nowobj.SetActive( true );
			}
		}
		/// <summary>
		/// 背景オブジェクト取得
		/// </summary>
		/// <param name="locationname">場所</param>
		/// <param name="stagetag">ステージ名</param>
		/// <returns>背景オブジェクト</returns>
		public GameObject GetBg( string locationname, string stagetag )
		{
			for ( int i = 0; i < bggroups.Count; i++ )
			{
				// Both Location and Tag must match; the first such group is returned.
				if ( bggroups[ i ].Location == locationname && ( bggroups[ i ].Tag == stagetag ) )
				{
					return bggroups[ i ].CacheGameObject;
				}
			}
			return null;
		}

		/// <summary>
		/// 呼び出すオブジェクトをGameObject型共通の型で渡す
		/// </summary>
		/// <param name="stagetag">ステージタグ</param>
		/// <param name="eventtag">呼び出すオブジェクト</param>
		public BgObjEvent GetBgObjEvent( string stagetag, string eventtag )
		{
			for ( int i = 0; i < bggroups.Count; i++ )
			{
				// Matches by Tag across all locations and returns the first event whose
				// GetEventTag equals eventtag, skipping null entries.
				if ( bggroups[ i ].Tag == stagetag )
				{
					for ( int j = 0; j < bggroups[ i ].EventList.Count; j++ )
					{
						var objevent = bggroups[ i ].EventList[ j ];
						if ( objevent != null )
						{
							if ( objevent.GetEventTag == eventtag )
							{
								return objevent;
							}
						}
						else
						{
							continue;
						}
					}
				}
			}

			Debug.LogWarningFormat( "{0}に{1}はありません！！", stagetag, eventtag );

			return null;
		}

		/// <summary>
		/// 指定コンポーネントを遅延バインド
		/// </summary>
		/// <typeparam name="T">型</typeparam>
		/// <param name="stagetag">ステージタグ</param>
		/// <param name="eventtag">イベントタグ</param>
		/// <returns></returns>
		public T GetBgObjEventComponent<T>( string stagetag, string eventtag ) where T : UnityEngine.Component
		{
			BgObjEvent objevent = GetBgObjEvent( stagetag, eventtag );
			if ( objevent != null )
			{
				return objevent.GetComponent<T>();
			}
			// On a miss the warning is logged a second time, after the one GetBgObjEvent already
			// logged.
			Debug.LogWarningFormat( "{0}に{1}はありません！！", stagetag, eventtag );
			return null;
		}

		/// <summary>
		/// EventObjからBgObj名を取得
		/// </summary>
		/// <param name="id">ActiveGameObject</param>
		/// <returns>BgObj名</returns>
		public string GetStageTag( int id )
		{
			// Returned when id is out of range, in which case GetBgName is left unchanged.
			string name = "バグです";
			try
			{
				name = bggroups[ id ].Tag;
				GetBgName = PublicMethod.StringBuild( bggroups[ id ].Location, "の", bggroups[ id ].Tag );
			}
			catch ( System.Exception e )
			{
				Debug.Log( e.Message );
			}
			return name;
		}

		/// <summary>
		/// BGカラー変更
		/// </summary>
		/// <param name="bgtag">BG名</param>
		/// <param name="color">カラー</param>
		public void SetBgColor( string bgtag, Color color )
		{
			for ( int i = 0; i < bggroups.Count; i++ )
			{
				if ( bggroups[ i ].Tag == bgtag )
				{
					bggroups[ i ].BackGroundSprite.color = color;
					// Only the first group with that Tag is recolored.
					break;
				}
			}
		}
		#endregion
	}
}
