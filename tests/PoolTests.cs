/*
 * Checks that EntryPool reuses objects: a returned EntryObject goes inactive and is the one the
 * next Pop hands back, active again at the new position.
 */
using UnityEngine;
using Xunit;

public class PoolTests
{
    [Fact]
    public void APoolHandsBackTheObjectThatWasReturned()
    {
        TestGame.Boot();
        var prefab = new GameObject("PoolTestEntry");
        prefab.AddComponent<Entry>();
        Object.DontDestroyOnLoad(prefab);
        StandInContent.Register("PoolTestEntry", prefab);
        EntryPool pool = null;
        // The pool is delivered through the callback once the prefab registered under that name
        // loads, and the frames below let that happen.
        EntryPool.GetObjectPool("PoolTestEntry", p => pool = p, 1);
        TestGame.Frames(0.1f);

        EntryObject first = pool.Pop(new Vector2(1, 2));
        EntryObject second = pool.Pop(new Vector2(3, 4));
        first.ReturnToPool();
        // This is read before the next Pop, which reactivates the same instance.
        bool sleeping = first.instance.activeSelf;
        EntryObject again = pool.Pop(new Vector2(5, 6));
        Object.Destroy(pool.gameObject);
        Object.Destroy(prefab);

        Assert.NotSame(first, second);
        Assert.False(sleeping);
        Assert.Same(first, again);
        Assert.True(again.instance.activeSelf);
        // Pop's Vector2 becomes the position, with z set to 0.
        Assert.Equal(new Vector3(5, 6, 0), again.instance.transform.position);
    }
}
