/*
 * Handles mouse input once per InputUpdate call: a press goes to the close-up camera's UpObjEvent
 * when a close-up is shown, else to the background's BgObjEvent. Only close-up presses are
 * remembered, so only they get drag and release calls.
 */
using UnityEngine;

using EscapeSystem;

/// <summary>
/// タップ入力。アップ画面が表示中ならアップ画面カメラで UpObjEvent を、
/// そうでなければ背景カメラで BgObjEvent を探して、そのイベントを呼ぶ
/// </summary>
public class InputEventTrigger : MonoBehaviour
{
	/// <summary>
	/// アップ画面カメラで見たタップ位置（ワールド座標）
	/// </summary>
	public static Vector3 UpTapPoint
	{
		get;
		private set;
	}

	private BaseGameManager manager;
	/// <summary>押しているアップ画面のオブジェクト</summary>
	private UpObjEvent pressed;
	private Vector3 lastposition;

	public void Init( BaseGameManager _manager )
	{
		manager = _manager;
	}

	/// <summary>
	/// 毎フレームの入力処理
	/// </summary>
	public void InputUpdate()
	{
		Vector3 position = Input.mousePosition;
		if( Input.GetMouseButtonDown( 0 ) )
		{
			OnPress( position );
		}
		else if( Input.GetMouseButton( 0 ) && pressed != null && position != lastposition )
		{
			// Drag fires only while held on a close-up object and only on frames where the mouse
			// moved since the last one.
			UpTapPoint = UpWorldPoint( position );
			pressed.OnDrag();
		}
		// A separate if, so a press and a release in the same frame are both delivered.
		if( Input.GetMouseButtonUp( 0 ) && pressed != null )
		{
			UpObjEvent released = pressed;
			pressed = null;
			released.OnRelease();
		}
		lastposition = position;
	}

	void OnPress( Vector3 position )
	{
		if( manager.GetUpScreen.IsUp )
		{
			// アップ画面のカメラが切られている間とロック中はタップを受け付けない
			if( manager.GetUpScreen.IsColl || !manager.GetCameraCon.GetUpCamera.IsActive )
			{
				return;
			}
			UpTapPoint = UpWorldPoint( position );
			pressed = Hit<UpObjEvent>( UpTapPoint );
			if( pressed != null )
			{
				pressed.OnPress();
			}
		}
		else
		{
			if( manager.GetBgObj.IsColl )
			{
				return;
			}
			BgObjEvent bgobjevent = Hit<BgObjEvent>( manager.GetCameraCon.GetBgCamera.GetCamera.ScreenToWorldPoint( position ) );
			if( bgobjevent != null )
			{
				bgobjevent.OnPress();
			}
		}
	}

	Vector3 UpWorldPoint( Vector3 position )
	{
		Vector3 point = manager.GetCameraCon.GetUpCamera.GetCamera.ScreenToWorldPoint( position );
		// z is forced to 0 so UpTapPoint lies on the 2D plane rather than at the camera's depth.
		point.z = 0f;
		return point;
	}

	/// <summary>
	/// 手前から順に当たったコライダーで T を持つもの
	/// </summary>
	static T Hit<T>( Vector3 point ) where T : Component
	{
		foreach( Collider2D coll in Physics2D.OverlapPointAll( point ) )
		{
			T target = coll.GetComponent<T>();
			if( target != null )
			{
				return target;
			}
		}
		return null;
	}
}
