/*
 * Tests the level's smaller behaviours, each on a fresh level. Collisions, triggers and frames are
 * driven by hand through SendMessage and Time.Advance. Results are read from the objects, from
 * Graphics.screen and Gizmos.wireCube, and from logged text.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScriptTests : HostTest {
    [Theory]
    [InlineData(2f, true, true)]
    [InlineData(1.99f, false, true)]
    [InlineData(2f, true, false)]
    public void BreakableBreaksAtBreakForce(float mass, bool broken, bool otherHasBody) {
        // Relative speed 5 comes from (3, 4): mass 2 breaks and 1.99 does not, so the threshold
        // lies between them. The body counts on either side of the collision.
        Breakable breakable = Add<Breakable>();
        Rigidbody2D body = Add<Rigidbody2D>();
        body.mass = mass;
        // against a static collider the only body is the breakable's own
        Collision2D collision = otherHasBody
            ? new Collision2D { rigidbody = body, relativeVelocity = new Vector2(3, 4) }
            : new Collision2D { otherRigidbody = body, relativeVelocity = new Vector2(3, 4) };
        string log = Logged(() => breakable.gameObject.SendMessage("OnCollisionEnter2D", collision));
        Assert.Equal(!broken, breakable.gameObject.activeSelf);
        Assert.Equal(broken ? "TODO: activate broken pieces" : "", log);
    }

    [Fact]
    public void DetectContactCountsCollidersPerLayer() {
        // Naming layers 8 and 9 lets DetectContact resolve these names.
        LayerMask.layerNames[8] = "Ground";
        LayerMask.layerNames[9] = "Water";
        DetectContact contact = Add<DetectContact>();
        List<Collider2D> entered = new List<Collider2D>(), exited = new List<Collider2D>();
        contact.OnEnter += entered.Add;
        contact.OnExit += exited.Add;
        Collider2D first = Add<BoxCollider2D>(), second = Add<BoxCollider2D>();
        first.gameObject.layer = second.gameObject.layer = 8;

        // With two Ground colliders, the indexer, the count, the list and a mask with bit 8 all
        // see them, while Water and bit 9 see none.
        contact.gameObject.SendMessage("OnTriggerEnter2D", first);
        contact.gameObject.SendMessage("OnTriggerEnter2D", second);
        Assert.True(contact["Ground"]);
        Assert.Equal(2, contact.GetCountByType("Ground"));
        Assert.Equivalent(new[] { first, second }, contact.GetCollidersByType("Ground"));
        Assert.True(contact.Any(new LayerMask { value = 1 << 8 }));
        Assert.False(contact.Any(new LayerMask { value = 1 << 9 }));
        Assert.False(contact["Water"]);
        Assert.Empty(contact.GetCollidersByType("Water"));

        // An exit lowers the count to 1 rather than clearing the layer.
        contact.gameObject.SendMessage("OnTriggerExit2D", first);
        Assert.Equal(1, contact.GetCountByType("Ground"));

        // an exit with no enter
        Collider2D other = Add<BoxCollider2D>();
        other.gameObject.layer = 9;
        // An exit with no enter logs an error naming layer 9 but still reaches OnExit.
        string error = Logged(() => contact.gameObject.SendMessage("OnTriggerExit2D", other), true);
        Assert.Equal("Layer 9 unexpected exit.", error);
        Assert.Equal(new[] { first, second }, entered);
        Assert.Equal(new[] { first, other }, exited);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DrawPostBlitsColorSourceOnlyWhenEnabled(bool enabled) {
        // SendMessage calls disabled behaviours too, so the enabled check must lie in DrawPost.
        // When enabled, DrawPost blits to the screen and discards the texture's contents.
        DrawPost post = Add<DrawPost>();
        post.enabled = enabled;
        post.ColorSource = new RenderTexture();
        Graphics.screen = null;
        post.gameObject.SendMessage("OnPostRender");
        Assert.Equal(enabled, Graphics.screen == post.ColorSource);
        Assert.Equal(enabled, post.ColorSource.contentsDiscarded);
    }

    [Fact]
    public void BrokenWeakPointIsDetachedAndDestroyedAndReturnedPartIsLeft() {
        MobController mob = Add<MobController>();
        WeakPoint weakPoint = Child(mob.gameObject, "WeakPoint").AddComponent<WeakPoint>();
        // Breaking detaches and deactivates the weak point; a returned part keeps the mob as
        // parent and stays active.
        mob.OnWeakPointBroken(weakPoint);
        Assert.Null(weakPoint.transform.parent);
        Assert.False(weakPoint.gameObject.activeSelf);

        MobPart part = Child(mob.gameObject, "MobPart").AddComponent<MobPart>();
        mob.OnMobPartReturned(part);
        Assert.Equal(mob.transform, part.transform.parent);
        Assert.True(part.gameObject.activeSelf);
    }

    [Fact]
    public void FakeParallaxMovesByScaledCameraOffsetAndStaysWithoutCamera() {
        FakeParallax parallax = Add<FakeParallax>();
        parallax.ParallaxScale = new Vector2(0.5f, 0.25f);
        parallax.transform.position = new Vector3(2, 2, 0);
        parallax.gameObject.SendMessage("Start");
        parallax.gameObject.SendMessage("Update");
        Assert.Equal(new Vector3(2, 2, 0), parallax.transform.position);

        // The camera appears only after Start. Its offset from the start position, (4, 8), scaled
        // by (0.5, 0.25) gives (2, 2), so (4, 4).
        Add<Camera>("MainCamera").transform.position = new Vector3(6, 10, -10);
        parallax.gameObject.SendMessage("Update");
        Assert.Equal(new Vector3(4, 4, 0), parallax.transform.position);
    }

    [Fact]
    public void FixedControllerAddsTorqueCapsSpeedAndStopsInTrigger() {
        FixedController controller = Add<FixedController>();
        Rigidbody body = controller.gameObject.AddComponent<Rigidbody>();
        controller.horizontal = 1;
        // After 0.125 s the spin is -6.25 about z for positive input. A further 0.5 s hits the 20
        // cap, and a trigger zeroes the input.
        Time.Advance(0.125f);
        controller.gameObject.SendMessage("Update");
        Assert.Equal(new Vector3(0, 0, -6.25f), body.angularVelocity);
        Time.Advance(0.5f);
        controller.gameObject.SendMessage("Update");
        Assert.Equal(new Vector3(0, 0, -20), body.angularVelocity);

        controller.gameObject.SendMessage("OnTriggerEnter");
        Assert.Equal(0, controller.horizontal);
    }

    [Fact]
    public void FollowMovesFactorOfTheWayToTarget() {
        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(10, 20, 30);
        Follow2D follow2D = Add<Follow2D>();
        Follow3D follow3D = Add<Follow3D>();
        follow2D.Target = follow3D.Target = target;
        follow2D.Factor = follow3D.Factor = 0.5f;
        // Factor 0.5 moves halfway from the origin: Follow2D keeps its z at 0, while Follow3D also
        // halves z to 15.
        follow2D.gameObject.SendMessage("Start");
        follow2D.gameObject.SendMessage("Update");
        follow3D.gameObject.SendMessage("Update");
        Assert.Equal(new Vector3(5, 10, 0), follow2D.transform.position);
        Assert.Equal(new Vector3(5, 10, 15), follow3D.transform.position);
    }

    // a camera at z -10 following a target at z 0 with Factor 1, between limits at x 100 and at x 0
    [Theory]
    [InlineData(true, 8, 4)]
    [InlineData(false, 40, 20)]
    public void Follow2DKeepsCameraViewInsideNearestLimits(bool orthographic, float viewWidth, float viewHeight) {
        foreach (float x in new[] { 100f, 0f }) {
            BoxCollider2D limits = Add<BoxCollider2D>("Limits");
            limits.transform.position = new Vector3(x, 0, 0);
            limits.size = new Vector2(60, 30);
        }
        Camera camera = Add<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        camera.orthographic = orthographic;
        camera.orthographicSize = 2;
        camera.fieldOfView = 90;
        camera.aspect = 2;
        Follow2D follow = camera.gameObject.AddComponent<Follow2D>();
        follow.Target = new GameObject("Target");
        follow.Target.transform.position = new Vector3(60, 100, 0);
        follow.Factor = 1;
        follow.LimitsTag = "Limits";
        foreach (string message in new[] { "Start", "Update", "OnDrawGizmos" })
            follow.gameObject.SendMessage(message);

        // Target x 60 is 40 from the box at 100 (x 70 to 130) and 60 from the other, so the nearer
        // box wins. The orthographic view is 4 high (2 × size) and 8 wide. The perspective view,
        // 10 away at 90°, is 20 by 40. The camera is clamped to 70 plus half the width and 15
        // minus half the height.
        Assert.Equal(70 + viewWidth / 2, camera.transform.position.x, 3);
        Assert.Equal(15 - viewHeight / 2, camera.transform.position.y, 3);
        Assert.Equal(viewWidth, Gizmos.wireCube.size.x, 3);
        Assert.Equal(viewHeight, Gizmos.wireCube.size.y, 3);
    }
}
