/*
 * Covers particle and line effects, run through the engine host's simulated time.
 * ParticleFinishEvent fires its UnityEvent when a system started by Play stops. Pooled effects
 * hand their objects back to ObjectPool when they end, so the next request for the same prefab
 * returns the same object. LineAnimetion moves a trail along child points and puts it back at the
 * start.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class EffectTests
{
    public EffectTests()
    {
        EngineHost.Reset();
    }

    [Fact]
    public void FinishEventFiresOnceAfterThePlayedSystemStops()
    {
        ParticleFinishEvent effect = null;
        EngineHost.RegisterScene("Stage", () =>
        {
            var fire = new GameObject("炎");
            effect = fire.AddComponent<ParticleFinishEvent>();
            EngineHost.SetField(effect, "self", fire.AddComponent<ParticleSystem>());
            EngineHost.SetField(effect, "finishevent", new UnityEvent());
        });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Stage");
        EngineHost.Frame();
        int finished = 0;
        effect.AddFinishEvent(() => finished++);

        // There is no count before Play: time passing on its own does not fire the event.
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(0, finished);
        effect.Play();
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(0, finished);
        // The played system stops between 0.5 and 1.5 seconds after Play and fires the event
        // exactly once.
        EngineHost.RunSeconds(1f);
        Assert.Equal(1, finished);
        // EmitPlay does not fire the finish event, so the count stays at one.
        effect.EmitPlay(10);
        EngineHost.RunSeconds(2f);
        Assert.Equal(1, finished);
    }

    [Fact]
    public void PooledEffectsGoBackToThePoolWhenTheyEnd()
    {
        var rock = new GameObject("rock");
        var rockprefab = new GameObject("rockeffect");
        EngineHost.SetField(rockprefab.AddComponent<ParticlePool>(), "self", rockprefab.AddComponent<ParticleSystem>());
        rockprefab.AddComponent<ParticleBuffer>();
        var toneprefab = new GameObject("tone");
        toneprefab.AddComponent<AnimationPool>();

        // Both prefabs are plain objects that belong to no scene; the pool makes the instances
        // used below.
        var particle = ObjectPool.GetGameObject(rockprefab).GetComponent<ParticlePool>();
        particle.Init(rock.transform);
        var tone = ObjectPool.GetGameObject(toneprefab).GetComponent<AnimationPool>();
        tone.Init(rock.transform, new Vector3(1, 2, 0));
        Assert.Equal(new Vector3(1, 2, 0), tone.transform.position);
        EngineHost.RunSeconds(0.5f);
        Assert.True(particle.IsActive);
        // The particle object goes inactive by itself once its system stops, between 0.5 and 1.5
        // s; the animation object needs AnimationFinish to do the same.
        EngineHost.RunSeconds(1f);
        Assert.False(particle.IsActive);
        tone.AnimationFinish();
        Assert.False(tone.IsActive);

        // Once an object is inactive, it is the one the pool hands out next for its prefab.
        Assert.Same(particle.gameObject, ObjectPool.GetGameObject(rockprefab));
        Assert.Same(tone.gameObject, ObjectPool.GetGameObject(toneprefab));
        // Init on the reused object plays it again, and it ends within 1.5 s just as it did the
        // first time.
        particle.Init(rock.transform);
        EngineHost.RunSeconds(1.5f);
        Assert.False(particle.IsActive);
    }

    [Fact]
    public void LineRunsThroughThePointsAndResetsToTheFirst()
    {
        var wall = new GameObject("壁");
        var trail = new GameObject("trail").AddComponent<TrailRenderer>();
        trail.transform.SetParent(wall.transform);
        var points = new GameObject("points");
        points.transform.SetParent(wall.transform);
        foreach (var p in new[] { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 3, 0) })
        {
            var point = new GameObject("point");
            point.transform.SetParent(points.transform);
            point.transform.localPosition = p;
        }
        var line = wall.AddComponent<LineAnimetion>();
        EngineHost.SetField(line, "self", trail);
        EngineHost.SetField(line, "pointobj", points.transform);
        EngineHost.SetField(line, "movetime", 0.5f);
        line.Init();

        bool done = false;
        var routine = line.Play();
        Assert.True(trail.enabled);
        // The trail stays enabled after reaching the last point, (2,3,0); it is disabled only when
        // the routine ends.
        EngineHost.RunUntil(() => Vector3.Distance(trail.transform.localPosition, new Vector3(2, 3, 0)) < 0.01f, 2f);
        Assert.True(trail.enabled);
        line.StartCoroutine(Wait(routine, () => done = true));
        Assert.True(EngineHost.RunUntil(() => done, 3f));
        Assert.False(trail.enabled);
        // When the routine ends, the trail is back at the first point, (0,0,0).
        Assert.Equal(Vector3.zero, trail.transform.localPosition);
    }

    /// <summary>
    /// Yields the Coroutine so that the action runs only after the routine returned by Play has
    /// finished.
    /// </summary>
    private static System.Collections.IEnumerator Wait(Coroutine routine, System.Action action)
    {
        yield return routine;
        action();
    }
}
