using System;
using UnityEngine;


// マージン.
[Serializable]
public class Margin
{
	// マージン.left.
    public float left;
    // マージン.top.
	public float top;
    // マージン.right.
	public float right;
    // マージン.bottom.
	public float bottom;

    /// <summary>
    /// Initializes a new instance of the <see cref="Margin"/> class.
    /// </summary>
	public Margin() { }

    /// <summary>
    /// 4辺をまとめて設定します
    /// </summary>
    public void SetMargin(int left, int top, int right, int bottom)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }
}
