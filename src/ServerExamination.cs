/*
 * Checks whether the main game server answers a versioned XML request within five seconds, and on
 * error or timeout switches the shared base URL to a backup host. A persistent GameObject created
 * in the static constructor hosts the coroutines, so any coroutine can yield on IRequestWWW.
 * Results are read from the static IsDone, IsTimeout and BaseURL.
 */
using UnityEngine;
using System.Collections;

public class ServerExamination
		: MonoBehaviour
{
	
	private static readonly ServerExamination mMonoBehaviour;

	public static bool IsDone { get; private set; }

	public static bool IsTimeout { get; private set; }
	
	public static string BaseURL { get; private set; }

	static ServerExamination ()
	{
		//Singletonの準備。
		GameObject o = new GameObject("ServerExamination");
		mMonoBehaviour = o.AddComponent<ServerExamination>();
		DontDestroyOnLoad(o);
		
		//URL初期化
		if(string.IsNullOrEmpty(BaseURL))
		{
			BaseURL = PublicMethod.StringBuild
				(	"http://game-server.example/",
				 	Constans.AppBundle,
				 	"/"
				 );
		}
	}
	
	public static IEnumerator IRequestWWW()
	{
		return mMonoBehaviour._IRequestWWW();
	}
	
	IEnumerator _IRequestWWW ()
	{
		// ##### サーバテスト #####
		string xmlurl = string.Empty;
			xmlurl = Constans.LoadXML_a_URL;
			string url =
			PublicMethod.StringBuild(			
				BaseURL,
				xmlurl,
				"?version=",
				Constans.バージョン
				);		
			
			using( WWW www = new WWW(url) )
			{
				//サーバ通信時にタイムアウト設定
				IEnumerator timeout = ResponceCheckForTimeOutWWW(www, 5.0f);
				// Resumes once the request finishes or five seconds pass, and IsTimeout records
				// which happened.
				yield return StartCoroutine(timeout);

				try
				{
						// For example, a reply after 3 seconds with no error sets IsDone, while a
						// request still running at 5 seconds takes the else branch.
						if (www.isDone && !IsTimeout)
					    {
							if (string.IsNullOrEmpty (www.error)) {
								IsDone = true;
							}
							else {
								RequestWWWFaild();
								string err = PublicMethod.StringBuild (
										"エラーが発生しました。\n",
										"http://backup-server.example/",
										"に切り替えます。\n",
										www.error);						
								Debug.LogWarning (err);
							}
						}
						else {
							RequestWWWFaild();
							string err = PublicMethod.StringBuild (
								"通信がタイムアウトしました\n",
								"http://backup-server.example/",
								"に切り替えます。");							
							Debug.LogWarning (err);
						}
				}
				catch (System.Exception ex)
				{
					RequestWWWFaild();
					string err = PublicMethod.StringBuild(
										"サーバーと通信できません、ファイルの確認をして下さい。\n",
										ex.Message);
					Debug.LogError(err);

				} // try - catch
			}
		
		yield return null;
		
	}

	IEnumerator ResponceCheckForTimeOutWWW ( WWW www,float timeout)
	{
		float requestTime = Time.time;
		// Reset on every check so that an earlier timeout does not mark a later request as failed.
		IsTimeout = false;   

		while (!www.isDone)
		{
		    // Time is measured in scaled game time from the start of this check.
		    if (Time.time - requestTime < timeout)
			{
				yield return null;
			}
			else
			{
				IsTimeout = true;
				break;
			}
		}

		yield return null;
	}
	

	/// <summary>
	/// Points BaseURL at the backup host, so the next IRequestWWW call goes there.
	/// </summary>
	void RequestWWWFaild ()
	{
		IsDone = false;
		BaseURL = PublicMethod.StringBuild
			(	"http://backup-server.example/",
			 	Constans.AppBundle,
			 	"/"
			 );
	}

}
