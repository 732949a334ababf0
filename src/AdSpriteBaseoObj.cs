using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 基準点(原点)を指定できる SpriteBaseObj
/// </summary>
public class AdSpriteBaseoObj : MonoBehaviour
{
    /// <summary>
    /// 基準点の位置を定数で指定.
    /// </summary>
    public enum Point
    {
        // 左上
        TOP_LEFT = 0,
        // 上
        TOP = 1,
        // 右上
        TOP_RIGHT = 2,

        // 左
        LEFT = 3,
        // 中央
        CENTER = 4,
        // 右
        RIGHT = 5,

        // 左下
        BOTTOM_LEFT = 6,
        // 下
        BOTTOM = 7,
        // 右下
        BOTTOM_RIGHT = 8,
    }

    // 基準点
    [SerializeField]
    Point point;

    // 移動させる対象.
    [SerializeField]
    Transform obj;

    public AdSpriteBaseoObj() { }
    
	/// <summary>
	/// Looks up the Renderer on obj on every read and returns its world-space bounds. This fails if
	/// obj is unassigned or has no Renderer.
	/// </summary>
	public Bounds RenderBox { get { return obj.GetComponent<Renderer>().bounds; } }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start() { }
}
