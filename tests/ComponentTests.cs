using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ComponentTests : EngineTest
{
    [Fact]
    public void InputControllerTurnsWithTheMouseAndPushesForwardOnW()
    {
        var body = new GameObject("Body");
        Rigidbody rb = body.AddComponent<Rigidbody>();
        body.AddComponent<InputController>().moveForce = 10;
        // A 90 in Mouse X for one frame must turn the body a quarter turn about y, from facing +z
        // to facing +x; the axis is zeroed before the next frame, so that frame is expected to add
        // no turn.
        Input.SetAxis("Mouse X", 90);
        Engine.Frame();
        Input.SetAxis("Mouse X", 0);
        Input.Press(KeyCode.W);
        Engine.Frame();
        Near(Vector3.right, body.transform.forward);
        // The expected velocity is what one Force-mode AddForce of 10 on mass 1 gives in the stub:
        // 10 × fixedDeltaTime along the new forward.
        Near(Vector3.right * 10 * Time.fixedDeltaTime, rb.velocity);
    }

    [Fact]
    public void MotorSnapsToItsFirstPointMovesPausesAndLoops()
    {
        var points = new List<Transform>();
        foreach (Vector3 p in new[] { Vector3.zero, new Vector3(3, 0, 0), new Vector3(3, 4, 0) })
        {
            var point = new GameObject("Point");
            point.transform.position = p;
            points.Add(point.transform);
        }
        var moving = new GameObject("Moving");
        moving.transform.position = new Vector3(5, 5, 5);
        Motor motor = moving.AddComponent<Motor>();
        motor.points = points;
        motor.pauseTime = 0.1f;
        Transform t = moving.transform;

        // Starting at (5, 5, 5), within four frames the motor must be standing on its first point
        // rather than travelling there.
        Frames(4);
        Near(points[0].position, t.position);
        FramesUntil(() => t.position != points[0].position);
        Vector3 from = t.position;
        Engine.Frame();
        // Once it first leaves the point, one frame must cover speed × deltaTime.
        Assert.Equal(motor.speed * Time.deltaTime, Vector3.Distance(from, t.position), 3);

        // Pass i gives arrived and next as points 1 and 2, then 2 and 0, then 0 and 1, so the last
        // pass checks the wrap back to the start; one frame after each arrival it must still be
        // there, held by the pause, and when it leaves it must head straight for the next point,
        // e.g. from (3, 0, 0) along +y toward (3, 4, 0).
        for (int i = 1; i <= 3; i++)
        {
            Transform arrived = points[i % 3], next = points[(i + 1) % 3];
            FramesUntil(() => Vector3.Distance(t.position, arrived.position) < 1e-3f);
            Engine.Frame();
            Near(arrived.position, t.position);
            FramesUntil(() => Vector3.Distance(t.position, arrived.position) > 1e-3f);
            Near((next.position - arrived.position).normalized, (t.position - arrived.position).normalized);
        }
    }

    [Fact]
    public void RotaterTurnsThroughItsRigidbodyOrItsTransform()
    {
        var plain = new GameObject("Plain");
        var body = new GameObject("Body");
        body.AddComponent<Rigidbody>();
        foreach (GameObject g in new[] { plain, body }) g.AddComponent<Rotater>().Axis = new Vector3(0, 90, 0);
        // After 50 frames with Axis (0, 90, 0) both objects must face +x, one turned with a
        // Rigidbody and one without, so both paths must give the same turn.
        Frames(50);
        Near(Vector3.right, plain.transform.forward);
        Near(Vector3.right, body.transform.forward);
    }

    [Fact]
    public void LineTracerKeepsItsLastPositionsByTimeOrByDistance()
    {
        var traced = new GameObject("Traced");
        LineRenderer line = traced.AddComponent<LineRenderer>();
        LineTracer tracer = traced.AddComponent<LineTracer>();
        tracer.tracesPerValue = 4;
        // With x equal to the frame for frames 1 to 65, the four kept positions must be x = 26,
        // 39, 52 and 65: samples 13 frames apart ending at the latest frame.
        for (int frame = 1; frame <= 65; frame++)
        {
            traced.transform.position = new Vector3(frame, 0, 0);
            Engine.Frame();
        }
        Assert.Equal(4, line.positionCount);
        for (int i = 0; i < 4; i++) Near(new Vector3(26 + 13 * i, 0, 0), line.GetPosition(i));

        Engine.Clear();
        traced = new GameObject("Traced");
        line = traced.AddComponent<LineRenderer>();
        tracer = traced.AddComponent<LineTracer>();
        tracer.tracesPerValue = 4;
        tracer.traceMode = LineTracer.TraceMode.Distance;
        Engine.Frame();
        // After a first frame at the origin come three moves of 0.1 and then 50 still frames; the
        // newest point must be 0.3 and the one before it the origin.
        for (int step = 1; step <= 3; step++)
        {
            traced.transform.position = new Vector3(0.1f * step, 0, 0);
            Engine.Frame();
        }
        Frames(50);
        Near(new Vector3(0.3f, 0, 0), line.GetPosition(3));
        Near(Vector3.zero, line.GetPosition(2));
    }
}
