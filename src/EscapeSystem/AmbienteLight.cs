/*
 * Changes the scene's ambient light colour and intensity through RenderSettings. Colours are
 * picked by name from a serialized list, and brightness and saturation are adjusted in HSV space.
 * LerpLight fades to a set colour over time in a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// 環境光（RenderSettings.ambientLight）の色
	/// </summary>
	public class AmbienteLight : MonoBehaviour
	{
		[System.Serializable]
		public class LightColor
		{
			public string name;
			public Color color;

			public LightColor( string _name, Color _color )
			{
				name = _name;
				color = _color;
			}
		}

		/// <summary>名前付きの色</summary>
		[SerializeField]
		private List<LightColor> lightcolors = new List<LightColor>()
		{
			new LightColor( "昼", new Color( 1f, 1f, 1f ) ),
			new LightColor( "黄昏", new Color( 1f, 0.6f, 0.4f ) ),
			new LightColor( "夜", new Color( 0.35f, 0.4f, 0.65f ) ),
			new LightColor( "暁", new Color( 0.9f, 0.75f, 0.7f ) ),
		};

		/// <summary>LerpLight で明るくする先の色</summary>
		[SerializeField]
		private Color lightcolor = Color.white;

		/// <summary>
		/// 名前付きの色にする
		/// </summary>
		public void SetLightColor( string colorname )
		{
			RenderSettings.ambientLight = GetColor( colorname );
		}

		/// <summary>
		/// 今の色から名前付きの色へ t の割合だけ近づける
		/// </summary>
		public void LerpLightColor( string colorname, float t )
		{
			// Each call moves only part of the way, so repeated calls ease toward the target: with
			// t 0.5, a channel at 0 heading for 1 becomes 0.5, then 0.75.
			RenderSettings.ambientLight = Color.Lerp( RenderSettings.ambientLight, GetColor( colorname ), t );
		}

		public void SetLightIntensity( float intensity )
		{
			RenderSettings.ambientIntensity = intensity;
		}

		/// <summary>
		/// 明度を足す
		/// </summary>
		public void AddColorValue( float value )
		{
			float h, s, v;
			Color.RGBToHSV( RenderSettings.ambientLight, out h, out s, out v );
			// Value is clamped, so a colour at value 0.9 with 0.3 added ends at 1, not 1.2.
			RenderSettings.ambientLight = Color.HSVToRGB( h, s, Mathf.Clamp01( v + value ) );
		}

		/// <summary>
		/// 彩度を足す
		/// </summary>
		public void AddColorSaturation( float saturation )
		{
			float h, s, v;
			Color.RGBToHSV( RenderSettings.ambientLight, out h, out s, out v );
			// Saturation is clamped the same way, so adding -0.5 to 0.3 gives 0, a grey.
			RenderSettings.ambientLight = Color.HSVToRGB( h, Mathf.Clamp01( s + saturation ), v );
		}

		/// <summary>
		/// 今の色から lightcolor へ time 秒かけて明るくする
		/// </summary>
		public void LerpLight( float time )
		{
			StartCoroutine( ILerpLight( time ) );
		}

		IEnumerator ILerpLight( float time )
		{
			Color from = RenderSettings.ambientLight;
			float starttime = Time.time;
			// A time of 0 or less skips the loop and sets the colour at once, so there is no
			// division by zero.
			while( Time.time - starttime < time )
			{
				RenderSettings.ambientLight = Color.Lerp( from, lightcolor, ( Time.time - starttime ) / time );
				yield return null;
			}
			// Sets the target exactly, because the fraction on the last frame inside the loop is
			// still below 1.
			RenderSettings.ambientLight = lightcolor;
		}

		Color GetColor( string colorname )
		{
			// If two entries share a name, the first in the list wins.
			LightColor lightcolor = lightcolors.Where( c => c.name == colorname ).FirstOrDefault();
			if( lightcolor == null )
			{
				Debug.LogWarningFormat( "{0}の色はありません！！", colorname );
				// An unknown name keeps the current colour, so SetLightColor and LerpLightColor
				// leave the light unchanged.
				return RenderSettings.ambientLight;
			}
			return lightcolor.color;
		}
	}
}
