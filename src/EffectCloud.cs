/*
 * Drifts a sprite cloud leftward across a rectangle in local space, looping forever. Init adds a
 * TweenPosition, places the cloud at a random spot inside the range and plays it once. Each time
 * the tween ends, OnFinished calls the owner's callback, then ParamsSet respawns the cloud just
 * past the right edge and plays it again. The isinit flag chooses between those two placements.
 */
using UnityEngine;
using UnityEngine.UI;
using GameExtention;

public class EffectCloud : BaseObject
{
    TweenPosition tweener;
    [SerializeField]
    SpriteRenderer renderer;

    OnTweenFinished finish;

    public Sprite GetSprite
    {
        get { return renderer.sprite; }
        set { renderer.sprite = value; }
    }
    public SpriteRenderer GetRenderer
    {
        get { return renderer; }
    }

    Rect rang;


    public void Init(Transform parent, Rect _range, OnTweenFinished _finish)
    {
        finish = _finish;
        rang = _range;

        this.tweener = this.gameObject.AddComponent<TweenPosition>();
        this.tweener.enabled = false;
        this.Parent = parent;

        // This runs while isinit is still false, so the first placement lands inside the range.
        // The tweener must already exist here because ParamsSet writes its endpoints.
        ParamsSet();

        this.tweener.style = UITweener.Style.Once;
        this.tweener.SetOnFinished(OnFinished);

        isinit = true;
        this.tweener.PlayForward();
    }

    bool isinit;
    public void ParamsSet()
    {
        Vector3 position = this.LocalPosition;
        if (!isinit)
        {
            position.x = Random.Range(rang.xMin + GetRenderer.bounds.size.x / 2, rang.xMax - GetRenderer.bounds.size.x / 2);
            position.y = Random.Range(rang.yMin, rang.yMax - GetRenderer.bounds.size.y / 2);
        }
        else
        {
            position.x = rang.xMax + GetRenderer.bounds.size.x;
            position.y = Random.Range(rang.yMin, rang.yMax);
        }
        this.LocalPosition = position;

        tweener.from.x = LocalPosition.x;
        tweener.from.y = LocalPosition.y;

        // The target is half a sprite width past the left edge at the same height, so the cloud
        // leaves sideways.
        tweener.to.x = rang.xMin - this.GetRenderer.bounds.size.x / 2;
        tweener.to.y = LocalPosition.y;

        float min = Mathf.Min(tweener.to.x, tweener.from.x);
        float max = Mathf.Max(tweener.to.x, tweener.from.x);

        // Duration grows with distance, a random factor and sprite width: moving 10 units with
        // factor 15 and width 2 takes 10 × 15 × 1.2 = 180 seconds.
        float duration = (max - min) * Random.Range(10.0f, 20.0f);
        duration *= 1 + (this.GetRenderer.bounds.size.x / 10);
        tweener.duration = Mathf.Abs(duration);
    }

    public void OnFinished()
    {
        if(finish != null)
        {
            // The callback runs before the reset, so it sees the cloud at its left-hand end point.
            finish(this);
        }
        
        tweener.ResetToBeginning();
        ParamsSet();
        tweener.PlayForward();
    }

    public delegate void OnTweenFinished(EffectCloud effectcloud);
}
