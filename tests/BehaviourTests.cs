/*
 * These xUnit tests build objects in the stub scene, run the Host loop frame by frame and check
 * the poses, scales and render queues that the scripts under test leave behind. Each test begins
 * with new Stage() before it builds anything. Scripted sets serialized fields before a script
 * wakes. Because a stub frame is 1/30 s, Frames(30) moves Time.time on by about one second.
 */
using System;
using UnityEngine;
using Xunit;

public class BehaviourTests
{
    static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Host.RunFrame();
        }
    }

    /// <summary>
    /// The 0.01 tolerance absorbs float drift from summing 1/30 steps, and a failure message shows
    /// both vectors to two decimals.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);

    // An object whose serialized fields are set before it wakes, as a scene sets them.
    static T Scripted<T>(Action<T> setFields) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        // Deactivating first holds back Awake and OnEnable, because AddComponent on an inactive
        // object only attaches the component. The second SetActive then wakes it after setFields
        // has run.
        go.SetActive(false);
        var component = go.AddComponent<T>();
        setFields(component);
        go.SetActive(true);
        return component;
    }

    [Fact]
    public void BasicsYoyoesBothCubesForEver()
    {
        new Stage();
        var cubeA = new GameObject("cubeA").transform;
        var cubeB = new GameObject("cubeB").transform;
        cubeB.position = new Vector3(1, 0, 0);
        Scripted<Basics>(b => (b.cubeA, b.cubeB) = (cubeA, cubeB));
        Frames(31);
        Near(new Vector3(-2, 2, 0), cubeA.position);
        Near(new Vector3(-1, 2, 0), cubeB.position);
        Frames(30);
        Near(Vector3.zero, cubeA.position);
        Frames(30);
        Near(new Vector3(-1, 2, 0), cubeB.position);
    }

    [Fact]
    public void SequenceRisesTurnsFlattensAndYoyoesFourTimes()
    {
        new Stage();
        var target = new GameObject("target").transform;
        Scripted<Sequences>(s => s.target = target);
        Frames(31);
        Near(new Vector3(3, 2, 0), target.position);
        Near(Quaternion.Euler(new Vector3(0, 135, 0)) * Vector3.forward, target.forward);
        Near(Vector3.one, target.localScale);
        Frames(30);
        Near(new Vector3(4, 2, 0), target.position);
        Near(new Vector3(1, 0.2f, 1), target.localScale);
        Frames(200);
        Near(Vector3.zero, target.position);
        Near(Vector3.forward, target.forward);
        Frames(30);
        Near(Vector3.zero, target.position);
    }

    [Fact]
    public void BoxFloatShiftsOnAwakeThenSinks()
    {
        new Stage();
        var box = new GameObject("box");
        box.transform.position = new Vector3(1, 2, 0);
        box.AddComponent<BoxFloat>();
        // No frame runs before this check, so the move from (1, 2, 0) to (2, 0, 2) comes from the
        // script's Awake or OnEnable, which AddComponent calls at once on an active object.
        Near(new Vector3(2, 0, 2), box.transform.position);
        Frames(30);
        Near(new Vector3(2, -2, 2), box.transform.position);
    }

    [Fact]
    public void FixPosionFollowsItsParent()
    {
        new Stage();
        var parent = new GameObject("parent").transform;
        var child = new GameObject("child");
        child.transform.SetParent(parent);
        child.transform.localPosition = Vector3.one;
        child.AddComponent<FixPosion>();
        // Without the script, the child would now sit at (3, 0, 0) + (1, 1, 1) = (4, 1, 1). After
        // one frame, the check expects it at the parent's position instead.
        parent.position = new Vector3(3, 0, 0);
        Frames(1);
        Near(parent.position, child.transform.position);
    }

    [Fact]
    public void SetRenderQueueSetsEachMaterial()
    {
        new Stage();
        var go = new GameObject("glass");
        // The object stays inactive while the renderer gets its materials, so SetRenderQueue wakes
        // only at SetActive(true), when both materials already exist.
        go.SetActive(false);
        go.AddComponent<MeshRenderer>().materials = new[] { new Material(), new Material() };
        go.AddComponent<SetRenderQueue>();
        go.SetActive(true);
        Assert.All(go.GetComponent<Renderer>().materials, m => Assert.Equal(3000, m.renderQueue));
    }
}
