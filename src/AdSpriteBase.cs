/*
 * Marks where an ad goes by using sprites in the scene. Each base object pairs an anchor point
 * with a transform whose renderer bounds give a world-space rectangle. Pointinit moves every such
 * transform onto its anchor on the screen as the given camera sees it, and keeps the transform's
 * depth.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 広告を出す場所を示すスプライト(配置用). AdManagerがbasetagと呼び出しタグを照らし合わせ、
/// ベースオブジェクトの矩形から広告のマージンを求めます
/// </summary>
public class AdSpriteBase : MonoBehaviour
{
    /// <summary>
    /// ベースオブジェクト: 基準点と、移動させる対象のスプライト
    /// </summary>
    [Serializable]
    public class BaseObj
    {
        // 基準点
        public AdSpriteBaseoObj.Point point;

        // 移動させる対象.
        public Transform obj;

        /// <summary>
        /// 矩形(ワールド座標)
        /// </summary>
        public Bounds RenderBox { get { return obj.GetComponent<Renderer>().bounds; } }
    }

    /// <summary>
    /// 呼び出しタグ
    /// </summary>
    public string basetag;

    [SerializeField]
    List<BaseObj> baseobjs = new List<BaseObj>();

    /// <summary>
    /// ベースオブジェクトのリスト
    /// </summary>
    public List<BaseObj> BaseObjList { get { return baseobjs; } }

    /// <summary>
    /// 各ベースオブジェクトを、カメラに写る画面の基準点へ移します(左上・上・右上…右下)
    /// </summary>
    public void Pointinit(Camera camera)
    {
        foreach (BaseObj b in baseobjs)
        {
            int p = (int)b.point;
            // With a 1080 by 1920 screen, point value 5 gives column 2 and row 1, so the result is
            // (1080, 960), the right edge at mid height. Values 0 to 8 map to a three by three
            // grid, with screen y growing upward, from top left to bottom right.
            Vector3 screen = new Vector3(Screen.width * (p % 3) / 2f, Screen.height * (2 - p / 3) / 2f, 0f);
            Vector3 world = camera.ScreenToWorldPoint(screen);
            // Only x and y change; z is kept, so the object's depth stays the same.
            b.obj.position = new Vector3(world.x, world.y, b.obj.position.z);
        }
    }
}
