/*
 * Collects every IReference on this object and its descendants, inactive ones included,
 * initialises each with the manager, and hands out the first one of a requested type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using EscapeSystem.ObjReferenceInterface;

namespace EscapeSystem
{
	/// <summary>
	/// 参照オブジェクト（このオブジェクトと子にあるもの）のグループ
	/// </summary>
	public class ObjReferenceGroup : MonoBehaviour
	{
		private List<IReference> references = new List<IReference>();

		public void Init( BaseGameManager manager )
		{
			references = GetComponentsInChildren<IReference>( true ).ToList();
			references.ForEach( reference => reference.Init( manager ) );
		}

		public T GetReference<T>() where T : class, IReference
		{
			T reference = references.OfType<T>().FirstOrDefault();
			if( reference == null )
			{
				// A missing type only logs a warning; callers get null.
				Debug.LogWarningFormat( "{0}はありません！！", typeof( T ).Name );
			}
			return reference;
		}
	}
}
