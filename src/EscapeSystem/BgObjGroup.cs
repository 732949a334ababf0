/*
 * Represents one background screen. Init caches the game object and gathers every BgObjEvent under
 * it into EventList, which stays empty until Init runs. Tag is the object's name, IsActive is its
 * own active flag, and AnchorInit moves it onto its parent's origin.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// 背景１画面分のグループ。Tag はオブジェクト名、Location はその場所
	/// </summary>
	public class BgObjGroup : MonoBehaviour
	{
		/// <summary>場所</summary>
		[SerializeField]
		private string location;

		private GameObject cachegameobject;
		private List<BgObjEvent> eventlist = new List<BgObjEvent>();

		public string Location
		{
			get { return location; }
		}

		public string Tag
		{
			// Works before Init, because CacheGameObject fills itself on first use.
			get { return CacheGameObject.name; }
		}

		public GameObject CacheGameObject
		{
			get
			{
				if( cachegameobject == null )
				{
					cachegameobject = gameObject;
				}
				return cachegameobject;
			}
		}

		public bool IsActive
		{
			get { return CacheGameObject.activeSelf; }
		}

		/// <summary>この背景のイベントオブジェクト</summary>
		public List<BgObjEvent> EventList
		{
			get { return eventlist; }
		}

		/// <summary>背景画像</summary>
		public SpriteRenderer BackGroundSprite
		{
			get { return GetComponent<SpriteRenderer>(); }
		}

		/// <summary>
		/// 初期化：子のイベントオブジェクトを集める
		/// </summary>
		public void Init()
		{
			cachegameobject = gameObject;
			// Passing true includes inactive children, so objects hidden at the start are still
			// listed.
			eventlist = GetComponentsInChildren<BgObjEvent>( true ).ToList();
		}

		/// <summary>
		/// 画面の中央（背景カメラの位置）に合わせる
		/// </summary>
		public void AnchorInit()
		{
			transform.localPosition = Vector3.zero;
		}
	}
}
