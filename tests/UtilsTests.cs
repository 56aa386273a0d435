/*
 * Checks the Utils helpers and the GameObject extensions against a bare scene. Each test resets
 * the static Engine and builds only the objects it needs with Child and Quad, calling RunFrame
 * once where a destroy is deferred.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class UtilsTests {
    public UtilsTests(){
        Engine.Reset();
    }

    [Fact]
    public void OscillateBouncesBetweenMinAndMax(){
        // The period is 2 × (max − min); for 0 and 3 that is 6, so n = 6 gives 0 again and n = 7
        // gives 1.
        Assert.Equal(new[] { 0, 1, 2, 3, 2, 1, 0, 1 }, Enumerable.Range(0, 8).Select(n => Utils.Oscillate(n, 0, 3)));
        Assert.Equal(new[] { 2, 3, 4, 3, 2 }, Enumerable.Range(0, 5).Select(n => Utils.Oscillate(n, 2, 4)));
        // Negative inputs continue the pattern: n from -6 to -1 gives the same values as 0 to 5.
        Assert.Equal(new[] { 0, 1, 2, 3, 2, 1 }, Enumerable.Range(-6, 6).Select(n => Utils.Oscillate(n, 0, 3)));
    }

    [Fact]
    public void DestroyingAllChildrenTakesTheParentOnlyWhenAsked(){
        GameObject kept = new GameObject("kept");
        GameObject child = Child("child", kept, 0);
        // EditorDestroyAllChildren acts at once and takes the parent only when passed true;
        // DestroyAllChildren(true) waits for the end of a frame, as Destroy does.
        kept.EditorDestroyAllChildren();
        Assert.True(kept);
        Assert.False(child);
        GameObject now = new GameObject("now");
        now.EditorDestroyAllChildren(true);
        Assert.False(now);
        GameObject later = new GameObject("later");
        later.DestroyAllChildren(true);
        Engine.RunFrame(new KeyCode[0], new System.Collections.Generic.Dictionary<string, float>());
        Assert.False(later);
    }

    [Fact]
    public void ChanceRollsHoldAtTheirBounds(){
        // The bounds 0 and 100 must hold on every roll, with a seeded generator or without one.
        var rand = new System.Random(1);
        for(int n = 0; n < 200; n++){
            Assert.False(Utils.ChanceOf(0));
            Assert.True(Utils.ChanceOf(100));
            Assert.False(rand.ShouldOccur(0));
            Assert.True(rand.ShouldOccur(100));
        }
    }

    [Fact]
    public void PointsLieInAndOnTheUnitCircle(){
        var rand = new System.Random(2);
        for(int n = 0; n < 200; n++){
            Vector2 inside = Utils.GetRandomPointInCircle(rand);
            Assert.True(inside.x * inside.x + inside.y * inside.y <= 1.0001f);
            foreach(Vector2 on in new[] { Utils.GetRandomPointOnCircle(rand), Utils.GetRandomPointOnCircle() }){
                Assert.Equal(1f, on.x * on.x + on.y * on.y, 3);
            }
        }
    }

    [Fact]
    public void TopMostObjectClimbsOnlyThroughTheLayer(){
        GameObject top = new GameObject("top");
        GameObject room = Child("room", top, 9);
        GameObject wall = Child("wall", room, 9);
        GameObject leaf = Child("leaf", wall, 0);
        // The climb stops at room because top, on layer 0, is outside the mask; with mask 1 << 4
        // nothing matches, so leaf itself is returned.
        Assert.Same(room, Utils.GetTopMostObjectWithLayerRecursively(leaf, 1 << 9));
        Assert.Same(leaf, Utils.GetTopMostObjectWithLayerRecursively(leaf, 1 << 4));
    }

    [Fact]
    public void LineOfSightIsBlockedByANearerColliderAndByDistance(){
        GameObject target = Quad("target", 5f);
        // A collider at z 5 is seen within a range of 10 but not 4, and a nearer collider at z 2
        // blocks it.
        Assert.True(Utils.CanSeeDirectly(Vector3.zero, target, 10f));
        Assert.False(Utils.CanSeeDirectly(Vector3.zero, target, 4f));
        Quad("blocker", 2f);
        Assert.False(Utils.CanSeeDirectly(Vector3.zero, target, 10f));
    }

    static GameObject Child(string name, GameObject parent, int layer){
        var child = new GameObject(name) { layer = layer };
        child.transform.parent = parent.transform;
        return child;
    }

    static GameObject Quad(string name, float z){
        var quad = new GameObject(name);
        quad.transform.position = new Vector3(0f, 0f, z);
        quad.AddComponent<MeshCollider>();
        return quad;
    }
}
