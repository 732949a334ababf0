/*
 * ScriptableObject holding dialogue data. Levels are keyed by leveltag and hold text entries keyed
 * by calltag, whose lines (DataObj) name a character, face and text; it also stores per-character
 * sprites with face variants. Lookups are linear scans that return the first match, so a duplicate
 * tag hides the later entries. The nested classes carry editor fold-out and delete flags through
 * EditorExtention.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace EscapeSystem
{
	#region TextDataAssetのクラス定義
	public class TextDataAsset : ScriptableObject
	{
		[SerializeField]
		private List<LevelData> leveldatas;
		[SerializeField]
		private List<TextureData> texturedatas;

		/// <summary>
		/// Pairs a callback with a coroutine; the struct is not marked Serializable, so Unity does
		/// not save these fields in the asset.
		/// </summary>
		public struct Event
		{
			public Action action;
			public IEnumerator ienumerator;
		}

		[Serializable]
		public class TextOption
		{
			public bool isfouldout;
			public string colorcode;
			public int color = -1;
			public string font;
			public int fontsize = -1;
		}

		[Serializable]
		public class DataObj : GameExtention.EditorExtention
		{
			public string charatag;
			public string charaname;
			public string facetag;
			public string point;
			public string text;
			public Event start;
			public Event end;
			public float sendspeed = -1.0f;
			public TextOption options = new TextOption();
		}

		[Serializable]
		public class TextData : GameExtention.EditorExtention
		{
			public string calltag = "タグを入力して下さい";
			public Event start;
			public Event end;
			//エディタ拡張用
			public List<DataObj> dataobjs = new List<DataObj>();
		}

		[Serializable]
		public class LevelData : GameExtention.EditorExtention
		{
			public bool edittag;
			public string leveltag = "タグを入力して下さい";
			public List<TextData> textdatas = new List<TextData>();
		}

		[Serializable]
		public class TextureData : GameExtention.EditorExtention
		{
			public string charatag;
			public Sprite chara;
			public bool isface_foldout;
			//エディタ拡張用
			public List<FaceData> faces = new List<FaceData>();

			[Serializable]
			public class FaceData
			{
				public string tag;
				public Sprite face;
			}

			public Sprite GetFaceSprite( string facetag )
			{
				// Returns the first face whose tag matches, or null when none does.
				FaceData facedata = faces.Where( face => face.tag == facetag ).FirstOrDefault();
				if( facedata != null )
				{
					return facedata.face;
				}

				return null;
			}
		}

		#endregion

		#region プロパティ

		/// <summary>シーンリスト</summary>
		public List<LevelData> GetLevelList
		{
			get
			{
				return leveldatas;
			}
		}

		/// <summary>テクスチャーリスト</summary>
		public List<TextureData> GetTextureList
		{
			get { return texturedatas; }
		}

		#endregion

		#region メソッド

		/// <summary>
		/// シーンデータ取得
		/// </summary>
		/// <param name="leveltag">シーンタグ</param>
		/// <returns></returns>
		public LevelData GetLevelData( string leveltag )
		{
			//シーンリストのタグチェック
			var levellist = from leveldata in leveldatas where leveldata.leveltag == leveltag select leveldata;

			// Returns the first level with that tag, or null.
			return levellist.FirstOrDefault();
		}

		/// <summary>
		/// テキストデータ取得
		/// </summary>
		/// <param name="leveltag">シーンタグ</param>
		/// <param name="calltag">呼び出す時のタグ</param>
		/// <returns></returns>
		public TextData GetTextData( string leveltag, string calltag )
		{
			// Searches only the named level's entries and returns the first TextData with that
			// calltag, or null if the level has none.
			var textlist = GetLevelData( leveltag ).textdatas;
			var textdata = from textdatas in textlist where textdatas.calltag == calltag select textdatas;

			return textdata.FirstOrDefault();
		}

		/// <summary>
		/// キャラデータ取得
		/// </summary>
		/// <param name="charatag">キャラタグ</param>
		/// <returns></returns>
		public TextureData GetCharaData( string charatag )
		{
			var texturelist = from texture in texturedatas where texture.charatag == charatag select texture;

			return texturelist.FirstOrDefault();
		}
		/// <summary>
		/// 特定スプライトの取得
		/// </summary>
		/// <param name="charatag">キャラのタグ</param>
		/// <returns>キャラクタースプライト</returns>
		public Sprite GetCharaSprite( string charatag )
		{
			TextureData texture = GetCharaData( charatag );
			if( texture != null )
			{
				// Returns the base sprite without any face; null for an unknown character.
				return texture.chara;
			}

			return null;
		}
		/// <summary>
		/// 特定スプライトの取得
		/// </summary>
		/// <param name="charatag">キャラのタグ</param>
		/// <param name="facetag">表情のタグ</param>
		/// <returns>キャラ差分スプライト</returns>
		public Sprite GetCharaSprite( string charatag, string facetag )
		{
			TextureData texture = GetCharaData( charatag );
			if( texture != null )
			{
				// Null when either the character tag or the face tag is unknown.
				return texture.GetFaceSprite( facetag );
			}

			return null;
		}
		#endregion

		void OnEnable()
		{
			// NotEditable makes the asset read-only in the Inspector, and it is reapplied each
			// time the asset is enabled.
			hideFlags = HideFlags.NotEditable;
		}
	}
}
